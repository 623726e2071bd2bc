/*
 * Serializable pair of an enum attribute type and a value, edited in the Unity inspector; the
 * 0..100 slider limits inspector edits only, since the constructor stores pValue unchanged.
 */
using System;
using UnityEngine;

namespace SELVILIN.RPG
{
    [Serializable]
    public abstract class BaseAttributeData<T> where T : Enum
    {
        [SerializeField] private T _type;
        [Range(0, 100), SerializeField] private int _value;

        //Getters
        public T Type => _type;
        public int Value => _value;

        public BaseAttributeData(T pType, int pValue)
        {
            _type = pType;
            _value = pValue;
        }
    }
}
