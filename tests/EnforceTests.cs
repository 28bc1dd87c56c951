/*
 * Builds Enforce from a layout flavor and checks its contains(name, type) answers. A theory checks
 * that named items are required for various flavors. Two facts check that the type asked picks
 * which names can match, and that Custom refuses a label and an image yet accepts a keyboard zone.
 */
using Xunit;

namespace DiagramDesigner.Tests
{
    // Enforce's required items, asked by type as removeItemsFromCanvas asks them.
    public class EnforceTests
    {
        /// <summary>
        /// Eight rows, with Pin used twice, once for a button and once for an input; each row
        /// expects true for its name under that type.
        /// </summary>
        [Theory]
        [InlineData(LCTLayout.LayoutFlavor.Pin, LCTType.Button, "correction")]
        [InlineData(LCTLayout.LayoutFlavor.Pin, LCTType.Input, "input_0")]
        [InlineData(LCTLayout.LayoutFlavor.Message_single, LCTType.Button, "middle")]
        [InlineData(LCTLayout.LayoutFlavor.Message_double, LCTType.Button, "right")]
        [InlineData(LCTLayout.LayoutFlavor.Message_triple, LCTType.Label, "label_2")]
        [InlineData(LCTLayout.LayoutFlavor.Login_single_input, LCTType.Input, "input_1")]
        [InlineData(LCTLayout.LayoutFlavor.Login_double_input, LCTType.Button, "clear_0")]
        [InlineData(LCTLayout.LayoutFlavor.credit_card, LCTType.Input, "input_cvv")]
        public void EachFlavorRequiresItsItems(LCTLayout.LayoutFlavor flavor, LCTType type, string name)
        {
            Assert.True(new Enforce(flavor).contains(name, type));
        }

        [Fact]
        public void OnlyTheListOfTheAskedTypeIsSearched()
        {
            Enforce creditCard = new Enforce(LCTLayout.LayoutFlavor.credit_card);
            // label_4 is required in credit_card as an Image but not as a Label, so the name alone
            // never matches; the type must match too.
            Assert.True(creditCard.contains("label_4", LCTType.Image));
            Assert.False(creditCard.contains("label_4", LCTType.Label));
            // Pin requires input_0 (a row above) but not input_1, and label_0 gives no match under
            // the Canvas type.
            Assert.False(new Enforce(LCTLayout.LayoutFlavor.Pin).contains("input_1", LCTType.Input));
            Assert.False(new Enforce(LCTLayout.LayoutFlavor.Pin).contains("label_0", LCTType.Canvas));
        }

        [Fact]
        public void CustomRequiresNothingButTheKeyboardZoneIsAlwaysKept()
        {
            Enforce custom = new Enforce(LCTLayout.LayoutFlavor.Custom);
            Assert.False(custom.contains("label_0", LCTType.Label));
            Assert.False(custom.contains("image_0", LCTType.Image));
            // A keyboard zone matches under any name, here "anything".
            Assert.True(custom.contains("anything", LCTType.keyboardZone));
        }
    }
}
