/*
 * Event data naming the affected person label; PrevName holds the name before an update and stays
 * null for add and remove events.
 */
using System;
using PLI = NeoPhotoMesaModel.PersonLabelInfo;

namespace NeoPhotoMesaModel
{
	public class PersonListEventArgs:EventArgs
	{
		private PLI pli;
		private string prevname;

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
		
		public string PrevName
		{
			get
			{
				return prevname;
			}
			set
			{
				prevname = value;
			}
		}

		public PersonListEventArgs(PLI pli)
		{
			PLI=pli;
		}

		public PersonListEventArgs(PLI pli,string prevname)
		{
			PLI=pli;
			PrevName = prevname; 
		}
	}
}
