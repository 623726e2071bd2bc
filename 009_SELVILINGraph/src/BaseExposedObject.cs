/*
 * Holds a Unity object as an exposed property of type Object. For ink it prints a quoted token
 * built from the generic type's name and the object's Guid() result, and for display it shows the
 * object's name.
 */
using SELVILIN.Extensions;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class BaseExposedObject<T> : ExposedProperty<T> where T : UnityEngine.Object
    {
        public override SELVILIN.Graph.IValuable.ValuableType ValueType => SELVILIN.Graph.IValuable.ValuableType.Object;
        /// <summary>
        /// For a Texture2D whose Guid() gives abc, this yields "Obj_Texture2D_abc" in quotes,
        /// followed by a line break.
        /// </summary>
        public override string InkFormatedValue => "\"Obj_" + typeof(T).Name + "_" + Value.Guid() + "\""+ "\n";
        /// <summary>
        /// Unity's overloaded null comparison also treats destroyed objects as null.
        /// </summary>
        public override string StringValue => Value != null ? Value.name : "null";

        public BaseExposedObject(string pName, T pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}
