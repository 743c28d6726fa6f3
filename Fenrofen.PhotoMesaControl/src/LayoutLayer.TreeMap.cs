using System;
using System.Collections;
using System.Drawing;

using UMD.HCIL.Piccolo;

namespace Fenrofen.PhotoMesaControl
{
	internal partial class LayoutLayer
	{
		internal partial class LayoutLayerNode
		{
			/// <summary>
			/// Lays out the groups over the view as an ordered tree map. The groups keep their list
			/// order and are placed left to right in horizontal strips as wide as the view, the
			/// strips from top to bottom, so that together they fill the view. Each group gets an
			/// area in proportion to its number of images (an empty group counts as
			/// EMPTY_GROUP_SIZE). A strip takes the next group as long as that makes its groups
			/// less elongated on average; otherwise a new strip starts. Each group's GridSize is the
			/// grid that shows its images largest within its bounds.
			/// </summary>
			internal void LayoutTreeMap()
			{
				PMControl control = layoutLayer.pmControl;

				// The view is the whole control: TreeMap shows no scroll bar.
				float viewWidth = control.Width;
				float viewHeight = control.Height;

				float total = 0;
				foreach (PMGroup g in layoutLayer)
				{
					total += SizeOf(g);
				} // foreach
				// Area per counted image; for example 20 images in an 800 by 600 view get 24000
				// each.
				float unitArea = (total > 0) ? viewWidth * viewHeight / total : 0;

				// Average of max(width/height, height/width) over the groups of a strip, the strip
				// being as wide as the view.
				float AverageAspect(ArrayList groups, PMGroup extra)
				{
					float sum = (extra == null) ? 0 : SizeOf(extra);
					foreach (PMGroup g in groups)
						sum += SizeOf(g);
					float h = sum * unitArea / viewWidth;
					float aspectSum = 0;
					int count = 0;
					foreach (PMGroup g in groups)
					{
						float w = SizeOf(g) * unitArea / h;
						aspectSum += Math.Max(w / h, h / w);
						count++;
					}
					if (extra != null)
					{
						float w = SizeOf(extra) * unitArea / h;
						aspectSum += Math.Max(w / h, h / w);
						count++;
					}
					return aspectSum / count;
				}

				float y = 0;
				void PlaceStrip(ArrayList groups)
				{
					float sum = 0;
					foreach (PMGroup g in groups)
						sum += SizeOf(g);
					float stripHeight = sum * unitArea / viewWidth;
					float x = 0;
					foreach (PMGroup g in groups)
					{
						float groupWidth = SizeOf(g) * unitArea / stripHeight;
						g.GridSize = GridSizeOf(g.Count, groupWidth, stripHeight);
						g.SetBounds(x, y, groupWidth, stripHeight);
						x += groupWidth;
					}
					y += stripHeight;
				}

				ArrayList strip = new ArrayList();
				foreach (PMGroup g in layoutLayer)
				{
					if (strip.Count > 0 && AverageAspect(strip, g) > AverageAspect(strip, null))
					{
						PlaceStrip(strip);
						strip.Clear();
					}
					strip.Add(g);
				} // foreach
				if (strip.Count > 0)
				{
					PlaceStrip(strip);
				}

				// The strips fill the view, so the layer covers exactly the view.
				SetBounds(0, 0, viewWidth, viewHeight);
			} // LayoutTreeMap()

			/// <summary>
			/// The size a group counts for in the tree map: its number of images, or
			/// EMPTY_GROUP_SIZE for an empty group.
			/// </summary>
			private float SizeOf(PMGroup g)
			{
				return (g.Count == 0) ? Constants.EMPTY_GROUP_SIZE : g.Count;
			}

			/// <summary>
			/// The rows and columns that show count images largest in a group of the given size,
			/// at the control's image aspect ratio and less the space between groups. For example,
			/// 6 images in a 600 by 100 group fit best as 1 row of 6.
			/// </summary>
			private Size GridSizeOf(int count, float width, float height)
			{
				PMControl control = layoutLayer.pmControl;
				int cells = Math.Max(1, count);
				float w = width - control.SpaceBetweenGroups;
				float h = height - control.SpaceBetweenGroups;
				Size best = new Size(cells, 1);
				float bestWidth = -1;
				for (int rows = 1; rows <= cells; rows++)
				{
					int cols = (int)Math.Ceiling((float)cells / rows);
					// A grid that leaves a whole row empty is skipped.
					if (cols * (rows - 1) >= cells)
						continue;
					float imageWidth = Math.Min(w / cols, h / rows * control.ImageAspectRatio);
					if (imageWidth > bestWidth)
					{
						bestWidth = imageWidth;
						best = new Size(cols, rows);
					}
				}
				return best;
			}
		} // class LayoutLayerNode
	} // class LayoutLayer
}
