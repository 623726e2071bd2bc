/*
 * Serializable pair of an attribute kind and an integer value, passed to the generic base.
 */
using SELVILIN.RPG;

namespace SELVILIN.OWH
{
    [System.Serializable]
    public class AttributeData : BaseAttributeData<Attribute.AttributeType>
    {
        public AttributeData(Attribute.AttributeType pType, int pValue) : base(pType, pValue){}
    }
}
