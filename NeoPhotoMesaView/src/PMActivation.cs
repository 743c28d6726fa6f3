/*
 * Decides at startup whether the application may run, using a serial number stored under one
 * registry key and a trial start date stored under another. StartUp reads the serial through
 * GetSetting. With no serial stored, it counts the days since the date from GetRegisteredDate and
 * shows FrmActivate, then passes the user's choice to PurchaseOnline or ActivateManually. With a
 * serial stored, it checks the serial and its activation through the eSeller COM control. A
 * successful purchase or activation saves the serial through SaveSetting and sets the shared
 * activated and serialnumber fields, which callers read through the properties.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Timers;
using ESELLERATECONTROL350Lib;
using System.Security;

namespace NeoPhotoMesaView  
{
	public class PMActivation 
	
	{

		/// <summary>
		/// Parent window for every dialog and message box shown here except the purchase-engine
		/// message, so they open modal to it.
		/// </summary>
		private IWin32Window owner;
		/// <summary>
		/// One dialog instance created with the object and reused by both trial branches of
		/// StartUp; its Result string picks what happens next.
		/// </summary>
		FrmActivate frmActivate = new FrmActivate();
		/// <summary>
		/// Set to true only when a purchase or activation call returns 0.
		/// </summary>
		private bool activated = false;
		/// <summary>
		/// Filled from the registry, from the serial dialog, or from the control after a purchase;
		/// the text "nonreg" means no serial is stored.
		/// </summary>
		private string serialnumber = "";
		private string version = "";

		public PMActivation(IWin32Window o)
		{
			this.owner = o;
		}

		public bool Activated
		{
			get
			{
				return activated;
			}
			set
			{
				activated = value;
			}
		}

		public string SerialNumber
		{
			get
			{
				return serialnumber;
			}
			set
			{
				serialnumber = value;
			}
		}

		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		/// <summary>
		/// Returns the SerialNumber value under the product key in HKLM, or "nonreg" when the key
		/// or the value is missing. Scanning the value names first means GetValue is only called
		/// for a name that exists.
		/// </summary>
		public string GetSetting()
		{
			RegistryKey localKey = Registry.LocalMachine;
			localKey = localKey.OpenSubKey(@"SOFTWARE\Fenrofen Interfaces\PhotoMesa");
			if(localKey != null) 
			{
				foreach(string s in localKey.GetValueNames()) 
				{ 
					switch(s) 
					{ 
						case "SerialNumber":
							return (string) localKey.GetValue(s, "nonreg");
					}
				}
			}
			return "nonreg";
		}
		/// <summary>
		/// Gives the trial start date. If the PM3 key is missing, the method creates each missing
		/// level, stores today as Regdate and returns today, so the first run starts the trial.
		/// Otherwise a stored Regdate replaces today's date, and if none is stored, today is
		/// returned.
		/// </summary>
		public DateTime GetRegisteredDate() 
		{
			string objdate= DateTime.Now.ToShortDateString();
			RegistryKey mykey = Registry.LocalMachine;
			RegistryKey key = mykey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\PM3");
			if (key == null) 
			{
				// Each level is opened writable because CreateSubKey is called on that handle when
				// the next level is missing; this needs write access to HKLM.
				key = mykey.OpenSubKey("SOFTWARE",true);
				mykey = key.OpenSubKey("Microsoft",true);
				if ( mykey == null )
				{
					mykey = key.CreateSubKey("Microsoft");
				}
				key = mykey.OpenSubKey("Windows",true);
				if ( key == null )
				{
					key = mykey.CreateSubKey("Windows");
				}
				mykey = key.OpenSubKey("CurrentVersion",true);
				if ( mykey == null )
				{
					mykey = key.CreateSubKey("CurrentVersion");
				}
				key = mykey.OpenSubKey("PM3",true);
				if (key == null) 
				{
					key = mykey.CreateSubKey("PM3");
				}
				if (key != null) 
				{
					key.SetValue("Regdate", objdate);
				}
			}
			else 
			{
				// Only a value named Regdate is read; other values under the key are ignored.
				foreach(string s in key.GetValueNames()) 
				{ 
					switch(s) 
					{ 
						case "Regdate":
							objdate = (string) key.GetValue(s, objdate);
							break;
					}
				}
			}
			// The date is written with ToShortDateString and read back with DateTime.Parse, both
			// in the current culture. On the first run this gives today's midnight, so StartUp
			// counts 0 days.
			return DateTime.Parse(objdate);
		}
		/// <summary>
		/// Writes SerialNumber and a fixed Version of "3.0" under the product key, creating missing
		/// levels along the way. It is called only after a purchase or manual activation returns 0.
		/// </summary>
		public void SaveSetting(string serialnumber)
		{
			RegistryKey mykey = Registry.LocalMachine;
			RegistryKey key = mykey.OpenSubKey("SOFTWARE", true);
			mykey = key.OpenSubKey("Fenrofen Interfaces",true);
			if ( mykey == null )
			{
				mykey = key.CreateSubKey("Fenrofen Interfaces");
			}
			key = mykey.OpenSubKey("PhotoMesa",true);
			if ( key == null )
			{
				key = mykey.CreateSubKey("PhotoMesa");
			}
			if ( key != null )
			{
				key.SetValue("SerialNumber", serialnumber);
			}
			if ( key != null )
			{
				key.SetValue("Version", "3.0");
			}
		}				

		/// <summary>
		/// Returns whether the application should go on. status starts true and becomes false only
		/// through failed activation, a failed purchase, or Exit.
		/// </summary>
		public bool StartUp()
		{
			bool status = true;
			serialnumber = GetSetting();

			if(serialnumber == "nonreg") 
			{
				// Days counts only whole days. For example, a start date 3 days and 5 hours ago
				// gives 3, so the message reads "3 days (12 days left)". At 15 days or more the
				// expired branch runs instead.
				DateTime regdate = GetRegisteredDate();
				DateTime currdate = DateTime.Now;
				TimeSpan duration = currdate.Subtract(regdate);
				int dur = duration.Days;

				if(dur < 15) 
				{
					string message = "This is a trial version of PhotoMesa 3. \r\nYou have been using PhotoMesa for ";
					string message2 = (dur == 1 ? "1 day (" : dur.ToString() + " days (");
					string message3 = (15 - dur) + ((15-dur) == 1 ? " day left)" : " days left)");
					string msg = message + message2 + message3;
					if(frmActivate != null) 
					{
						// The trial branch passes 1 and the day count to the dialog, while the
						// expired branch passes 0 and 0.
						frmActivate.InitializeDialog(msg,"Trial Version",1,dur);
						frmActivate.ShowDialog(owner);
						// The choice is matched by the button's text. A Result that matches no
						// case leaves status at its starting value of true.
						switch(frmActivate.Result) 
						{
							case "Purchase Online":
								if(PurchaseOnline()) 
								{
									activated = true;
									status = true;
								}
								else 
								{
									status = false;
								}
								break;
							case "Activate Manually":
								if(ActivateManually()) 
								{
									activated = true;
									status = true;
								}
								else 
								{
									status = false;
								}
								break;
							case "Continue to Try":
								status = true;
								break;
						}
					}
				}
				else 
				{
					string msg = "This is a trial version of PhotoMesa 3. \r\n Your free trial has expired !";
					if(frmActivate != null) 
					{
						frmActivate.InitializeDialog(msg,"Trial Period Expired",0,0);
						frmActivate.ShowDialog(owner);
						// The expired dialog offers Exit instead of Continue to Try; Exit is the
						// only choice here that returns false without calling the control.
						switch(frmActivate.Result) 
						{
							case "Purchase Online":
								if(PurchaseOnline()) 
								{
									activated = true;
									status = true;
								}
								else 
								{
									status = false;
								}
								break;
							case "Activate Manually":
								if(ActivateManually()) 
								{
									activated = true;
									status = true;
								}
								else 
								{
									status = false;
								}
								break;
							case "Exit":
								status = false;
								break;
						}
					}	
				}	
				return status;
			}
			else
			{
				// Path for a stored serial. The control checks the serial with the validation key,
				// and a positive result counts only if the serial also begins with the
				// seven-character prefix; otherwise retcode becomes 0 and status is false.
				ESELLERATECONTROL350Lib.eSeller ipmSeller = new ESELLERATECONTROL350Lib.eSellerClass();
				int retcode = ipmSeller.ValidateSerialNumber(serialnumber,"","","VALIDATION_KEY");
				string prefix = "WIINPM3";

				if(retcode > 0)
				{
					if(prefix != serialnumber.Substring(0,7))
						retcode = 0;
				}
				else
				{
					retcode = 0;
				}

				if(retcode > 0)
				{
					// status stays false until a call returns 0. The existing activation is
					// checked first, and ActivateSerialNumber runs only when that check returns
					// nonzero. A nonzero code not listed below returns false with no message.
					status = false;
					int iactrc = ipmSeller.ValidateActivation("PUBLISHER_ID", "ACTIVATION_ID",
					serialnumber);
					if(iactrc != 0) iactrc = ipmSeller.ActivateSerialNumber("PUBLISHER_ID","ACTIVATION_ID"  ,serialnumber, 1);
					switch(iactrc)
					{
						case ESResult.ES__ESELLER_NOPUBLISHERDONGLE:
						case ESResult.E_ES__SERIAL_OUTOFRANGE:
						case ESResult.E_ES__KEY_CODE_EXPIRED:
						case ESResult.E_ES__INTERNAL:
							MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25000)", "Error" );
							break;
						case ESResult.E_ES__SERIAL_NOT_FOUND:
							MessageBox.Show(owner,"Product activation for PhotoMesa failed. Our server may not have finished processing your order yet. Please recheck your serial number and try again in a few minutes.\n\n(Error = -25001", "Error" );
							break;
						case ESResult.E_ES__SERIAL_NOT_FOR_PUBLISHER:
							MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25002)", "Error" );
							break;
						case ESResult.E_ES__NOT_AUTHORISED:
							MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25003)", "Error" );
							break;
						case ESResult.E_BAD_PURCHASE_DATA:
							MessageBox.Show(owner,"Product activation for PhtooMesa failed. Please contact the makers of PhtooMesa for further information.\n\n(Error = -25004)", "Error" );
							break;
						case ESResult.E_ES__SERIAL_ALREADY_REGISTERED:
							MessageBox.Show(owner,"Product activation for PhotoMesa failed. PhotoMesa has already been registered on another computer. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25005", "Error" );
							break;
						case ESResult.E_ES__SERIAL_ALREADY_ACTIVATED:
							MessageBox.Show(owner,"Product activation for PhotoMesa failed. PhotoMesa has already been registered on another computer. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25009", "Error" );
							break;
						case 0:
							status = true;
							activated = true;
							break;
					}
				}
				else
				{
					status = false;
				}
				// Drops the reference to the COM object once its results have been read.
				ipmSeller=null;
				return status;
			}

		}				

		/// <summary>
		/// Starts an online purchase through the control. On 0, it reads the serial the control now
		/// holds, saves it and sets activated. Any other code returns false, with a message for the
		/// listed codes.
		/// </summary>
		public bool PurchaseOnline()
		{
			bool status = false;
			ESELLERATECONTROL350Lib.eSeller ipmSeller = new ESELLERATECONTROL350Lib.eSellerClass();
			int retcode = ipmSeller.Purchase("PUBLISHER_ID","SKU_ID","","http://fenrofeninterfaces.com","" , "" , 0, "", "", "", "ACTIVATION_ID", "");
			switch(retcode) 
			{
				case ESResult.E_FILE_NOT_FOUND:
					MessageBox.Show("The Esellerate Purchase Engine was not found!!");
					break;
				case -25000:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25000)", "Error" );
					break;
				case ESResult.E_ES__SERIAL_NOT_FOUND:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. Our server may not have finished processing your order yet. Please recheck your serial number and try again in a few minutes.\n\n(Error = -25001", "Error" );
					break;
				case ESResult.E_ES__SERIAL_NOT_FOR_PUBLISHER:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25002)", "Error" );
					break;
				case ESResult.E_ES__NOT_AUTHORISED:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25003)", "Error" );
					break;
				case ESResult.E_BAD_PURCHASE_DATA:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25004)", "Error" );
					break;
				case ESResult.E_ES__SERIAL_ALREADY_REGISTERED:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. PhotoMesa has already been registered on another computer. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25005", "Error" );
					break;
				case ESResult.E_ES__SERIAL_ALREADY_ACTIVATED:
					MessageBox.Show(owner,"Product activation for PhotoMesa failed. PhotoMesa has already been registered on another computer. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25009", "Error" );
					break;
				case 0:
					// The serial count is passed as the index, so the serial picked depends on how
					// many the control reports.
					int numsernos = ipmSeller.GetSerialNumberCount();
					serialnumber = ipmSeller.GetSerialNumber(numsernos);
					// Saving here means the next StartUp finds the serial and takes the validation
					// path instead of the trial path.
					SaveSetting(serialnumber);   
					status = true;
					activated = true;
					break;
			}
			ipmSeller = null;
			return status;
		}

	
		/// <summary>
		/// Uses the stored serial, or asks for one with FrmSerialNumber if none is stored. If that
		/// dialog is cancelled, serialnumber stays "nonreg". That text lacks the prefix, so retcode
		/// becomes 0 and the user sees "Invalid Serial Number !".
		/// </summary>
		public bool ActivateManually()
		{

			int retcode = 0;
			ESELLERATECONTROL350Lib.eSeller ipmSeller = null;
			bool status = false;

			ipmSeller = new ESELLERATECONTROL350Lib.eSellerClass();
			serialnumber = GetSetting();
			if(serialnumber == "nonreg")
			{
				FrmSerialNumber frmSerial = new FrmSerialNumber();
				if(frmSerial.ShowDialog(owner) == DialogResult.OK) 
				{
					serialnumber = frmSerial.SerialNumber;
				}
			}

			// The same validation and prefix check as StartUp: a serial passes only with a
			// positive control result and the expected first seven characters.
			retcode = ipmSeller.ValidateSerialNumber(serialnumber,"","","VALIDATION_KEY");
			string prefix = "WIINPM3";

			if(retcode > 0)
			{
				if(prefix != serialnumber.Substring(0,7))
					retcode = 0;
			}
			else
			{
				retcode = 0;
			}

			if(retcode > 0)
			{
				// The product name is passed to the manual activation. On 0, the serial is saved
				// and activated is set; a nonzero code not listed below returns false with no
				// message.
				retcode = ipmSeller.ManualActivateSerialNumber("PUBLISHER_ID","ACTIVATION_ID",serialnumber,"PhotoMesa3", "" );
				switch(retcode) 
				{
					case -25000:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25000)", "Error" );
						break;
					case ESResult.E_ES__SERIAL_NOT_FOUND:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. Our server may not have finished processing your order yet. Please recheck your serial number and try again in a few minutes.\n\n(Error = -25001", "Error" );
						break;
					case ESResult.E_ES__SERIAL_NOT_FOR_PUBLISHER:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25002)", "Error" );
						break;
					case ESResult.E_ES__NOT_AUTHORISED:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25003)", "Error" );
						break;
					case ESResult.E_BAD_PURCHASE_DATA:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25004)", "Error" );
						break;
					case ESResult.E_ES__SERIAL_ALREADY_REGISTERED:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. PhotoMesa has already been registered on another computer. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25005", "Error" );
						break;
					case ESResult.E_ES__SERIAL_ALREADY_ACTIVATED:
						MessageBox.Show(owner,"Product activation for PhotoMesa failed. PhotoMesa has already been registered on another computer. Please contact the makers of PhotoMesa for further information.\n\n(Error = -25009", "Error" );
						break;
					case 0:
						activated = true;   
						SaveSetting(serialnumber);   
						status = true;
						break;
				}
			}
			else
				MessageBox.Show(owner,"Invalid Serial Number !","Error");
			ipmSeller = null;
			return status;
		}

		
	}
}
