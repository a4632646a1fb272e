/*
 * Tests that JumpListLetterItem raises PropertyChanged for HasItems once when it changes, and not
 * again when the same value is set.
 */
using System.Collections.Generic;
using Renlavio.Phone;
using Xunit;

namespace Renlavio.Tests
{
    public class JumpListLetterItemTests
    {
        [Fact]
        public void HasItemsRaisesPropertyChangedOnlyOnARealChange()
        {
            JumpListLetterItem item = new JumpListLetterItem();
            List<string> raised = new List<string>();
            item.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            item.HasItems = true;
            // Setting the same value again must raise nothing.
            item.HasItems = true;

            Assert.Equal(new[] { "HasItems" }, raised);
        }
    }
}
