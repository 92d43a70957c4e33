using SQLite;

namespace obreto.Library.tables
{
    /// <summary>
    /// The school the app connects to: its name, logo, web address and the colours the screens use.
    /// </summary>
    public class tbl_school_info
    {
        [PrimaryKey]
        public int id { get; set; }
        public string englishName { get; set; }
        public string logoUrl { get; set; }
        public string schoolUrl { get; set; }
        public string colorLaunchBgStart { get; set; }
        public string colorHeaderBgStart { get; set; }
        public string colorMenuText { get; set; }
    }
}
