/*
 * Gives Unity's PopupField<T> the same set of constructors under a new type; each one forwards its
 * arguments to PopupField, either directly or through the overload of this class that also takes a
 * label, passing null for it.
 */
using UnityEngine;
using UnityEngine.UIElements;

using SELVILIN;

using System;
using System.Collections.Generic;

public class MultiLevelPopupField<T> : PopupField<T> {
    #region Constructor from PopupField Class

    /// <summary>
    /// this(null) binds to the label overload, because every other overload needs at least two
    /// arguments, so the field is built with no label.
    /// </summary>
    public MultiLevelPopupField() : this(null) {}

    public MultiLevelPopupField(string label = null) : base(label) {}

    public MultiLevelPopupField(List<T> choices, T defaultValue,
        Func<T, string> formatSelectedValueCallback = null,
        Func<T, string> formatListItemCallback = null)
        :   this(null, choices, defaultValue, formatSelectedValueCallback, formatListItemCallback) {}

    public MultiLevelPopupField(string label, List<T> choices, T defaultValue,
        Func<T, string> formatSelectedValueCallback = null,
        Func<T, string> formatListItemCallback = null)
        :   base(label, choices, defaultValue, formatSelectedValueCallback, formatListItemCallback) {
    }

    public MultiLevelPopupField(List<T> choices, int defaultIndex,
        Func<T, string> formatSelectedValueCallback = null,
        Func<T, string> formatListItemCallback = null) 
        :   this(null, choices, defaultIndex, formatSelectedValueCallback, formatListItemCallback) {}

    /// <summary>
    /// Differs from the other labelled overload only in taking the default as an index into choices
    /// rather than as a value.
    /// </summary>
    public MultiLevelPopupField(string label, List<T> choices, int defaultIndex,
        Func<T, string> formatSelectedValueCallback = null,
        Func<T, string> formatListItemCallback = null)
        :   base(label, choices, defaultIndex, formatSelectedValueCallback, formatListItemCallback) {
    }
    #endregion
}
