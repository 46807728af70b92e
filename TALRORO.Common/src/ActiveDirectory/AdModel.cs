/*
 * Holds one directory entry as a bindable record of a string id, a name, an integer type and a
 * string parent id, each stored through SetProperty.
 */
using TALRORO.Common.ActiveDirectory;
using TALRORO.WindowsPhoneDataEntities.MOD;

namespace TALRORO.Common.ActiveDirectory
{
    public class AdModel : BindableBase
    {
        private string id;

        private string name;

        private int typeid;

        private string parentid;

        /// <summary>
        /// Sets values through the properties rather than the fields, so SetProperty runs for each
        /// one; no argument is checked, so null strings and any type number are accepted.
        /// </summary>
        public AdModel(string id, string name, int typeId, string parentId)
        {
            Id = id;
            Name = name;
            TypeId = typeId;
            ParentId = parentId;
        }

        public string Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public int TypeId
        {
            get { return typeid; }
            set { SetProperty(ref typeid, value); }
        }

        public string ParentId
        {
            get { return parentid; }
            set { SetProperty(ref parentid, value); }
        }
    }
}
