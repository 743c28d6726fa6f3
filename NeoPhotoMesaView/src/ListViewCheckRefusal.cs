using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	/// <summary>
	/// The ListView of the people, year and month lists. Mono's ListView applies the asked check
	/// state whatever an ItemCheck handler leaves in NewValue, so a change that a handler refused
	/// is undone here, without running the ItemCheck handlers again.
	/// </summary>
	public class ListViewCheckRefusal : ListView
	{
		ListViewItem refusedItem = null;
		bool undoing = false;

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if (undoing)
				return;
			CheckState asked = ice.NewValue;
			base.OnItemCheck(ice);
			refusedItem = (ice.NewValue != asked) ? Items[ice.Index] : null;
		}

		protected override void OnItemChecked(ItemCheckedEventArgs e)
		{
			if (e.Item != refusedItem)
			{
				base.OnItemChecked(e);
				return;
			}
			refusedItem = null;
			undoing = true;
			e.Item.Checked = !e.Item.Checked;
			undoing = false;
		}
	}
}
