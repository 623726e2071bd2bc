/*
 * Exception recording a key and category that could not be resolved, with the message "Key {key}
 * not found in {category} category".
 */
using System;

namespace SELVILIN.Localization
{
    public class LocalizationNotFoundException : Exception
    {
        public string Key { get; private set; }
        public string Category { get; private set; }

        public LocalizationNotFoundException(string key, string category) : base($"Key {key} not found in {category} category")
        {
            Key = key;
            Category = category;
        }
    }
}
