/*
 * A UI icon bound to one attribute. Init stores the attribute and shows its icon and current
 * value. LevelUp refreshes the shown number from the attribute after the base step.
 */
using UnityEngine;
using TMPro;


namespace SELVILIN.RPG
{
	public abstract class AttributeIcon<T> : RPGIcon
		where T : BaseAttribute
	{
		public T Attribute { get; private set; }

		#region Management

		public virtual void Init(T pAttribute)
		{
			Attribute = pAttribute;

			Init(pAttribute.Icon, pAttribute.ActualValue);
		}

		/// <summary>
		/// Raising is allowed only while the shown value is under 100, the same as
		/// MAX_ATTRIBUTE_VALUE.
		/// </summary>
		protected override bool _canIncreaseValue => _currentValue < 100;

		public override void LevelUp()
		{
			base.LevelUp();

			ValueTxt.SetText(Attribute.ActualValue.ToString());
		}
		#endregion Management
	}
}
