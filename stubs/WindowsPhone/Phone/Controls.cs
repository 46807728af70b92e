// Stand-in for Windows Phone 8's Microsoft.Phone.Controls Pivot/PivotItem and Panorama/PanoramaItem: item controls
// whose first item is selected (quietly) once there is one.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class Pivot : Selector
    {
        internal override void ItemsChanged()
        {
            base.ItemsChanged();
            if (SelectedIndex < 0 && Items.Count > 0)
                Select(0, true);
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Panorama : Selector
    {
        internal override void ItemsChanged()
        {
            base.ItemsChanged();
            if (SelectedIndex < 0 && Items.Count > 0)
                Select(0, true);
        }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }
}
