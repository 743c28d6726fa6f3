/*
 * Assigns each category name one of ten fixed colors and keeps a matching 16x16 swatch in an
 * ImageList. The image order equals the color array order, so one index selects both the color and
 * its icon. colTable maps category to index, and new categories take the lowest index not yet
 * used. UpdateCategoryColors rebuilds the map from tree node image indices.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace NeoPhotoMesaModel
{
	public class ColorPallet
	{
		private int ColorIndex = 0;
		private int numColor = 10;
		private Hashtable colTable=new Hashtable();
		private Color[] ColorPallets = new Color[] 
			{
				Color.Red,
				Color.Blue,
				Color.Brown,
				Color.Cyan,
				Color.DarkOrange,
				Color.Green,
				Color.LightBlue,
				Color.Orange,
				Color.Violet,
				Color.Yellow
			};
		private ImageList imageListCategoryColor=new ImageList();
		public ImageList ImageListCategory
		{
			get
			{
				return imageListCategoryColor;
			}
		}

		public ColorPallet()
		{
			InitializeCategoryColor();
		}
		public Color GetCategoryColor(string cat)
		{
			return ColorPallets[GetCategoryColorIndex(cat)];
		}

		public Color GetColor(int Index)
		{

			if(Index > -1 && Index < numColor)
				return ColorPallets[Index];
			else
				return Color.White;
		}


		public void UpdateCategoryColor(string prevcategory, string newcategory)
		{
			if(colTable.Contains(prevcategory))
			{
				int index=(int)colTable[prevcategory];
				colTable.Remove(prevcategory);
				colTable.Add(newcategory,index);
			}
		}


		/// <summary>
		/// Rebuilds the map from each node's ImageIndex. A repeated category makes Hashtable.Add
		/// throw.
		/// </summary>
		public void UpdateCategoryColors(TreeNodeCollection nodes)
		{
			if(nodes != null)
			{
				colTable.Clear();
				foreach(TreeNode node in nodes)
				{
					CategoryLabelInfo cli=(CategoryLabelInfo)(node.Tag);
					if(cli != null)
						colTable.Add(cli.Category,node.ImageIndex);
				}
			}
		}

		public int GetCategoryColorIndex(string cat)
		{
			if(colTable.Contains(cat))
				return (int)colTable[cat];
			else
			{
				int index=GetUnUsedColorIndex();		
				colTable.Add(cat,index);
				return index;
			}
		}

		/// <summary>
		/// Returns the lowest free index from 0 to 9. Once all ten are taken it cycles ColorIndex,
		/// which starts at 0, so the next calls yield 1, 2, ... 9, 0 and colors repeat.
		/// </summary>
		private int GetUnUsedColorIndex()
		{
			for(int i=0;i < numColor;i++)
			{
				if(colTable.ContainsValue(i) == false)
					return i;
			}
			ColorIndex=++ColorIndex % numColor;
			return ColorIndex;
		}
		private void InitializeCategoryColor()
		{
				foreach(Color c in ColorPallets)
				{
					Brush b=new SolidBrush(c);
					Bitmap bm=new Bitmap(16,16);
					Graphics g=Graphics.FromImage(bm);
					g.FillRectangle(b,2,2,12,12);
					g.DrawRectangle(Pens.Black,2,2,12,12);
					imageListCategoryColor.Images.Add(bm);
					g.Dispose();
					b.Dispose();
				}

		}
	}
}
