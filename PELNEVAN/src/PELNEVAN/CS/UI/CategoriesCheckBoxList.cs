using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;
using System.Drawing;

namespace PELNEVAN.CS.UI
{
	/// <summary>
	/// Draws category groups with their categories as tick boxes under collapsible headings, and
	/// does its own layout, painting and hit testing.
	/// </summary>
	public class CategoriesCheckBoxList : Control
	{
		#region static variables
		const int IMAGE_DIMENTION = 10;
		const int IMAGE_MARGIN = 3;
		const int CHILD_INDENT = 30;
		#endregion

		private bool autoSize = true;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="T:CategoriesCheckBoxList"></see> is automatically resized to display all its contents.
		/// </summary>
		/// <value><c>true</c> if auto size; otherwise, <c>false</c>.</value>
		public bool AutoSize
		{
			get
			{
				return autoSize;
			}
			set
			{
				autoSize = value;
				RecalcPositions();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets the selected items.
		/// </summary>
		/// <value>The selected items.</value>
		public int[] SelectedItems
		{
			get
			{
				List<int> res = new List<int>();

				// A ticked group gives only its group id and its children are skipped; an unticked
				// group gives the ids of its ticked children.
				foreach (CheckBoxItem item in items.Keys)
				{
					if (item.Checked && item.Tag is CodeCategoryGroup)
					{
						res.Add((item.Tag as CodeCategoryGroup).Id);
					}
					else
					{
						for (int i = 0; i < items[item].Count; i++)
						{
							CheckBoxItem cbi = items[item][i];
							if (cbi.Checked
								&& cbi.Tag is CodeCategory)
							{
								res.Add((cbi.Tag as CodeCategory).Id);
							}
						}
					}
				}

				return res.ToArray();
			}
		}

		private Dictionary<CheckBoxItem, List<CheckBoxItem>> items = new Dictionary<CheckBoxItem, List<CheckBoxItem>>();
		/// <summary>
		/// Initializes a new instance of the <see cref="T:CategoriesCheckBoxList"></see> class.
		/// </summary>
		public CategoriesCheckBoxList()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Sets the items.
		/// </summary>
		/// <param name="cats">The cats.</param>
		public void SetItems(CodeCategories cats)
		{
			// New groups are added to the existing ones. Calling this again with a group already
			// added throws, because each item is a new dictionary key. Groups with no categories
			// are left out, and new groups start ticked.
			if (cats != null)
			{
				foreach (CodeCategoryGroup group in cats.CategoryGroups)
				{
					CheckBoxItem cbiGroup = new CheckBoxItem();
					cbiGroup.Text = group.Name;
					cbiGroup.Tag = group;
					cbiGroup.Checked = true;
					List<CheckBoxItem> cbiList = new List<CheckBoxItem>();
					foreach (CodeCategory cat in cats.Categories)
					{
						if (cat.GroupId == group.Id)
						{
							CheckBoxItem cbi = new CheckBoxItem();
							cbi.Text = cat.Name;
							cbi.Tag = cat;
							cbiList.Add(cbi);
						}
					}
					if (cbiList.Count > 0)
					{
						items.Add(cbiGroup, cbiList);
					}
				}
				RecalcPositions();
				Invalidate();
			}
		}

		/// <summary>
		/// Lays out the open children in rows of equal column width. Each row starts at
		/// CHILD_INDENT and wraps when the next cell would reach the client width. For example,
		/// with a width of 200 and a column width of 60, cells start at 30, 90 and 150, and the
		/// next wraps because 210 &gt;= 200. Each heading takes a fixed height of 22 (the image
		/// size 10 plus 10, plus 2).
		/// </summary>
		private void RecalcPositions()
		{
			float itemHeight = IMAGE_DIMENTION + 10;
			float childItemHeigth = itemHeight + 2;
			float childMargin = 5;
			float top = 0;
			float left = 0;
			foreach (CheckBoxItem parentCBI in items.Keys)
			{
				left = 0;
				parentCBI.imgRect = new RectangleF(left, top, IMAGE_DIMENTION, IMAGE_DIMENTION);
				parentCBI.rect = new RectangleF(parentCBI.imgRect.Right + IMAGE_MARGIN, top, itemHeight + parentCBI.GetItemWidth(Font), itemHeight);
				if (parentCBI.IsOpen)
				{
					top += childItemHeigth;
					float maxWidth = GetMaxWidth(items[parentCBI]) + childMargin;
					for (int i = 0; i < items[parentCBI].Count; i++)
					{
						CheckBoxItem cbi = items[parentCBI][i];
						// left is 0 for the first child of each group, so that child always starts
						// at the indent without a wrap check.
						if (left > CHILD_INDENT)
						{
							if (left + maxWidth >= ClientRectangle.Width)
							{
								left = CHILD_INDENT;
								top += childItemHeigth;
							}
							cbi.rect = new RectangleF(left, top, maxWidth, itemHeight);
							left += maxWidth;
						}
						else
						{
							cbi.rect = new RectangleF(CHILD_INDENT, top, maxWidth, itemHeight);
							left += CHILD_INDENT + maxWidth;
						}
					}

				}
				top += childItemHeigth;
			}
			// top now holds the total content height, which becomes the control height when
			// auto-sizing.
			if (AutoSize)
				Height = (int)top;
		}

		private float GetMaxWidth(List<CheckBoxItem> items)
		{
			float res = 0;
			if (items != null && items.Count > 0)
			{
				float w;
				foreach (var item in items)
				{
					w = item.GetItemWidth(Font);
					if (res < w)
						res = w;
				}
			}
			return res;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Positions depend on the client width, so they are recomputed before the base raises
			// SizeChanged.
			RecalcPositions();
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"></see> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			foreach (CheckBoxItem item in items.Keys)
			{
				item.Draw(e.Graphics, Font, true, ForeColor);
				if (item.IsOpen)
				{
					for (int i = 0; i < items[item].Count; i++)
					{
						// Children are drawn disabled while their group is ticked, which matches
						// SelectedItems ignoring them.
						items[item][i].Draw(e.Graphics, Font, !item.Checked, ForeColor);
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			bool refreshNeeded = false;
			foreach (CheckBoxItem item in items.Keys)
			{
				// A click on the expand image toggles the group open state and relayouts. A click
				// on the text toggles the tick instead.
				if (IsPointInRect(e.Location, item.imgRect))
				{
					item.IsOpen = !item.IsOpen;
					RecalcPositions();
					refreshNeeded = true;
					break;
				}
				else if (IsPointInRect(e.Location, item.rect))
				{
					if (item.Enabled)
					{
						item.Checked = !item.Checked;
						refreshNeeded = true;
						break;
					}
				}
				// Children are hit-tested only while their group is open, because a closed group's
				// children keep the rectangles of the last layout in which it was open.
				if (!refreshNeeded && item.IsOpen)
				{
					for (int i = 0; i < items[item].Count; i++)
					{
						if (items[item][i].Enabled)
						{
							if (IsPointInRect(e.Location, items[item][i].rect))
							{
								items[item][i].Checked = !items[item][i].Checked;
								refreshNeeded = true;
								break;
							}
						}
					}
				}
			}
			if (refreshNeeded)
				Invalidate();
			base.OnMouseUp(e);
		}

		private bool IsPointInRect(Point p, RectangleF r)
		{
			// Edges count as inside, so a point on the shared border of two adjacent cells hits
			// the earlier one.
			return (r.X <= p.X && r.Right >= p.X && r.Top <= p.Y && r.Bottom >= p.Y);
		}
	}
}
