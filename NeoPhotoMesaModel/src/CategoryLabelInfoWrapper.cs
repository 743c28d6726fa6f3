using CLI = NeoPhotoMesaModel.CategoryLabelInfo;
using System.Drawing;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// Pairs a category label with a floating-point position on a photo.
	/// </summary>
	public class CategoryLabelInfoWrapper
	{
		private CLI cli;
		private PointF pos;

		public CLI CLI
		{
			get
			{
				return cli; 
			}

			set
			{
				cli = value; 
			}
		}

		public PointF Pos
		{
			get
			{
				return pos; 
			}

			set
			{
				pos = value; 
			}
		}

		public CategoryLabelInfoWrapper(CLI cli, PointF pos)
		{
			this.CLI = cli; 
			this.Pos = pos;
		}
	}
}
