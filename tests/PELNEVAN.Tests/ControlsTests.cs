/*
 * Drives a ListControl and a RibbonTabControl inside a shown 300×300 form by calling their
 * non-public OnMouseMove and OnMouseDown through reflection, then checks selection, layout and the
 * applied style. Each test gets a new instance, so the list always starts with three items, toggle
 * mode on and selectedEvents at zero. The constructor adds a handler that counts every
 * SelectedItemsChanged, and tests assert exact counts of that event. Current reads the private
 * currentStyle field, so a style can be compared by reference with HoverStyle, SelectedStyle or
 * DefaultStyle.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PELNEVAN.Infra.Controls;
using Xunit;
using ListControl = PELNEVAN.Infra.Controls.ListControl;

namespace PELNEVAN.Tests
{
    /// <summary>ListControl hosting ListItemControls, and RibbonTabControl, in a shown Form.</summary>
    public class ControlsTests : IDisposable
    {
        private readonly Form form = new Form { Size = new Size(300, 300) };
        private readonly ListControl list = new ListControl { Size = new Size(250, 200), ToggleSelected = true };
        private readonly ListItemControl[] items = new ListItemControl[3];
        private int selectedEvents;

        public ControlsTests()
        {
            form.Controls.Add(list);
            for (int i = 0; i < items.Length; i++)
            {
                // Each item is built with the list as its owner and then also added to the list's
                // Items.
                items[i] = new ListItemControl(list) { Text = "item " + i };
                list.Items.Add(items[i]);
            }
            list.SelectedItemsChanged += delegate { selectedEvents++; };
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private static void Mouse(Control c, string method, Point p)
        {
            // The lookup asks for the overload that takes exactly one MouseEventArgs. It finds the
            // protected handler inherited from Control, and Invoke dispatches to the control's
            // override. The event is a single left click at p with a wheel delta of zero.
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        private static Point Middle(ListItemControl item)
        {
            // Returns a point 20 px in from the left, halfway down the item, in the list's
            // unscrolled coordinates. For example, an item at Y 40 with height 30 gives (20, 55).
            return new Point(item.Rectangle.X + 20, item.Rectangle.Y + item.Rectangle.Height / 2);
        }

        private static ItemStyle Current(ListItemControl item)
        {
            return (ItemStyle)typeof(ListItemControl).GetField("currentStyle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
        }

        [Fact]
        public void HoverAndClickChangeStyleAndSelection()
        {
            // Item 1 starts where item 0 ends and spans the whole 250 px width of the list, so
            // items are stacked without gaps.
            Assert.Equal(new Rectangle(0, items[0].Rectangle.Bottom, 250, items[1].Rectangle.Height), items[1].Rectangle);

            Mouse(list, "OnMouseMove", Middle(items[1]));
            Assert.True(items[1].HighLighted);
            Assert.Same(items[1].HoverStyle, Current(items[1]));
            Assert.Equal(list.DefaultHoverItemStyle.BackColor, Current(items[1]).BackColor);

            Mouse(list, "OnMouseDown", Middle(items[1]));
            Assert.True(items[1].Selected);
            Assert.Same(items[1], list.SelectedItem);
            Assert.Same(items[1].SelectedStyle, Current(items[1]));   // selection wins over hover
            // A single selection raises SelectedItemsChanged exactly once.
            Assert.Equal(1, selectedEvents);

            Mouse(list, "OnMouseMove", Middle(items[0]));
            // Moving the pointer onto another item removes the highlight from the one it left.
            Assert.False(items[1].HighLighted);
            Assert.Same(items[0].HoverStyle, Current(items[0]));

            Mouse(list, "OnMouseDown", Middle(items[0]));
            Assert.True(items[0].Selected);
            Assert.False(items[1].Selected);
            // Once item 1 is no longer selected it goes back to its default style, since the
            // pointer is over item 0.
            Assert.Same(items[1].DefaultStyle, Current(items[1]));

            // Many items in the short list: the last one is scrolled into view and a click selects it.
            for (int i = 0; i < 30; i++)
            {
                list.Items.Add(new ListItemControl(list) { Text = "more " + i });
            }
            ListItemControl last = list.Items[list.Items.Count - 1];
            // The last item starts below the visible area, so a click there needs scrolling first.
            Assert.True(last.Rectangle.Top > list.ClientSize.Height);
            // Asking for Y at the last item's bottom is clamped to the furthest position the list
            // can scroll. In WinForms the getter returns negative values.
            list.AutoScrollPosition = new Point(0, last.Rectangle.Bottom);
            Point where = Middle(last);
            where.Offset(list.AutoScrollPosition);
            Assert.True(list.ClientRectangle.Contains(where));
            Mouse(list, "OnMouseDown", where);
            Assert.True(last.Selected);
        }

        [Fact]
        public void ToggleModeFlipsSelectionOtherwiseClickOnlySelects()
        {
            // In toggle mode the second click deselects the item, and each of the two clicks
            // raises one event.
            Mouse(list, "OnMouseDown", Middle(items[0]));
            Mouse(list, "OnMouseDown", Middle(items[0]));
            Assert.False(items[0].Selected);
            Assert.Equal(2, selectedEvents);

            // With toggle mode off, the first click selects the item (event 3). The second click
            // leaves it selected and raises nothing, so the count stays at 3.
            list.ToggleSelected = false;
            Mouse(list, "OnMouseDown", Middle(items[0]));
            Mouse(list, "OnMouseDown", Middle(items[0]));
            Assert.True(items[0].Selected);
            Assert.Equal(3, selectedEvents);
        }

        [Fact]
        public void HiddenItemIsDeselectedAndLeavesTheLayout()
        {
            // Selecting in code raises the event too. That is the first of the two events asserted
            // below; the second comes from the deselection caused by hiding.
            items[1].Selected = true;
            // The point is taken before hiding so it still refers to item 1's old place.
            Point where = Middle(items[1]);
            items[1].Visible = false;
            Assert.False(items[1].Selected);
            Assert.Null(list.SelectedItem);
            Assert.Equal(2, selectedEvents);

            // The old point now hits item 2, which has moved up into the hidden item's place.
            Mouse(list, "OnMouseDown", where);
            Assert.True(items[2].Selected);
        }

        [Fact]
        public void SelectedItemShowsTheOptionBoxAndAClickRaisesItsItem()
        {
            OptionBoxItem chat = new OptionBoxItem("Chat", 1), bid = new OptionBoxItem("Bid", 2);
            list.OptionBox.Items.Add(chat);
            list.OptionBox.Items.Add(bid);
            // The option box is 40 px tall, and SelectedAutoHeight lets the selected item grow to
            // fit its text.
            list.OptionBox.Height = 40;
            list.SelectedAutoHeight = true;
            // Three 30-character words are long enough to wrap in 250 px, so the selected item
            // must grow.
            items[0].Text = string.Join(" ", new string('w', 30), new string('w', 30), new string('w', 30));
            ListControl sender = null;
            OptionBoxItem clicked = null;
            list.OptionBoxItemClicked += delegate(ListControl l, OptionBoxItem item) { sender = l; clicked = item; };

            Mouse(list, "OnMouseDown", Middle(items[0]));
            Assert.True(items[0].Rectangle.Height > items[1].Rectangle.Height);   // auto height of the selected item
            // The option box sits directly below the selected item and pushes the next item down
            // by its 40 px.
            Assert.Equal(items[0].Rectangle.Bottom + 40, items[1].Rectangle.Y);

            // A click 8 px into the option box, near its left edge, lands on Chat, the first
            // option added. The event passes the list and that option, and the item stays
            // selected.
            Mouse(list, "OnMouseDown", new Point(8, items[0].Rectangle.Bottom + 8));
            Assert.Same(list, sender);
            Assert.Same(chat, clicked);
            Assert.True(items[0].Selected);
        }

        [Fact]
        public void RibbonTabsSwitchPagesAndRemove()
        {
            RibbonTabControl tabs = new RibbonTabControl { Size = new Size(250, 200), TopMargin = 5 };
            RibbonTabItem home = new RibbonTabItem { Text = "Home" }, search = new RibbonTabItem { Text = "Search" };
            // Search is selected and given small placeholder bounds while layout is suspended. The
            // assertions below show the control replaces those bounds once it is on the form.
            tabs.SuspendLayout();   // designer order: tabs added, page bounds set, resumed without layout
            tabs.Controls.Add(home);
            tabs.Controls.Add(search);
            tabs.Items.AddRange(new RibbonTabItem[] { home, search });
            search.Selected = true;
            search.Bounds = new Rectangle(1, 31, 10, 10);
            tabs.ResumeLayout(false);
            form.Controls.Add(tabs);
            Assert.True(search.Visible);
            Assert.False(home.Visible);
            Assert.True(search.Top > 5);
            // The selected page fills the full width and the height below its top. For example, a
            // top of 30 leaves 170 px.
            Assert.Equal(new Rectangle(0, search.Top, 250, 200 - search.Top), search.Bounds);

            // The point (10, 12) falls on the first header, Home. Clicking it selects and shows
            // Home and hides Search.
            Mouse(tabs, "OnMouseDown", new Point(10, 12));
            Assert.Same(home, tabs.SelectedTab);
            Assert.True(home.Visible && home.Selected);
            Assert.False(search.Visible || search.Selected);

            // Removing the selected tab also removes its page from Controls and moves the
            // selection to the remaining tab, which becomes visible.
            tabs.Items.Remove(home);
            Assert.Single(tabs.Items);
            Assert.False(tabs.Controls.Contains(home));
            Assert.Same(search, tabs.SelectedTab);
            Assert.True(search.Visible);
        }
    }
}
