/*
 * Gives an entity a fixed name and makes all its instances equal.
 */
using System;
using UnityEngine;

namespace SELVILIN.AI
{
    public class XEntity : IEntity
    {
        public string Name => "X";

        /// <summary>
        /// Subclass instances also match, since only type compatibility is tested.
        /// </summary>
        public override bool Equals(object other) => other is XEntity;

        // Always keep GetHashCode consistent with Equals
        public override int GetHashCode() => HashCode.Combine(Name);
    }
}
