/*
 * Pairs a person label with a floating-point position, so the label and where it goes travel
 * together.
 */
using PLI = NeoPhotoMesaModel.PersonLabelInfo;
using System.Drawing;

namespace NeoPhotoMesaModel
{
	public class PersonLabelInfoWrapper
	{
		private PLI pli;
		private PointF pos;

		public PLI PLI
		{
			get
			{
				return pli; 
			}

			set
			{
				pli = value; 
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

		public PersonLabelInfoWrapper(PLI pli, PointF pos)
		{
			this.PLI = pli; 
			this.Pos = pos;
		}
	}
}
