/*
 * Closes the generic AttributeIcon over Attribute without adding members.
 */
using SELVILIN.RPG;
using SELVILIN.OWH;
using UnityEngine;

namespace SELVILIN.GGJ
{
    public class GGAttributeIcon : AttributeIcon<Attribute>
    {
    }
}
