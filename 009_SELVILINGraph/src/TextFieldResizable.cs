using UnityEngine.UIElements;

using SELVILIN;

public class TextFieldResizable : TextField {

    public TextFieldResizable(string pLabel, string pValue, int pLabelWidth, int pHeightChangeToColumn = 60, int pHeightChangeToRow = 40) : base(pLabel) {
        value = pValue;

        style.alignItems = Align.Center;
        labelElement.style.minWidth = pLabelWidth;
        multiline = true;

        // The child indices depend on TextField's internal element layout: input container, then
        // scroll view, then text element.
        var lRootContainer = ElementAt(1);
        lRootContainer.style.alignSelf = Align.Stretch; // Stretch the TextField's inner container

        var lScrollView = lRootContainer.ElementAt(0);
        lScrollView.style.flexShrink = 1;

        var lInnerTextInputField = lScrollView.ElementAt(0);
        // Lets long text wrap, so the height grows instead of the width.
        lInnerTextInputField.style.whiteSpace = WhiteSpace.Normal;

        // The two thresholds differ on purpose. Switching layout changes the width and so the text
        // height, and one shared limit could flip back and forth.
        lInnerTextInputField.RegisterCallback<GeometryChangedEvent>(_pEvent => {
            var lTarget = _pEvent.target as VisualElement;

            // The TextField is laid out in a row
            if (resolvedStyle.flexDirection == FlexDirection.Row) {
                // The text no longer fits in the row, we need to layout the elements in a
                // column to accommodate scrolling text
                if (lTarget.resolvedStyle.height > pHeightChangeToColumn) {
                    // Defaults: stacks when the text passes 60px, and returns to a row only below
                    // 40px.
                    style.flexDirection = FlexDirection.Column;
                }
            }
            // The TextField is laid out in a column
            else {
                // The text now fits in a row, we can go back to the initial layout
                if (lTarget.resolvedStyle.height < pHeightChangeToRow) {
                    style.flexDirection = FlexDirection.Row;
                }
            }
        });
    }
}
