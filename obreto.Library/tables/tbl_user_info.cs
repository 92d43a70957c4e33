using System.Collections.Generic;
using SQLite;

namespace obreto.Library.tables
{
    /// <summary>
    /// The signed-in user. The menu entries are kept in their own table and filled in on reading.
    /// </summary>
    public class tbl_user_info
    {
        [PrimaryKey]
        public int id { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string profileSubTitle { get; set; }
        public string photo { get; set; }
        public string defaultCulture { get; set; }
        [Ignore]
        public List<tbl_menu_item> menuItems { get; set; }
    }

    /// <summary>
    /// One page of the user's menu: its code, the title the school gives it and its address.
    /// </summary>
    public class tbl_menu_item
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string webviewUrl { get; set; }
    }

    /// <summary>
    /// The page a tapped notification asked to open first; empty once it is used.
    /// </summary>
    public class tbl_start_url
    {
        [PrimaryKey]
        public int id { get; set; }
        public string url { get; set; }
    }
}
