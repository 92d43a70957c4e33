/*
 * Stores the app's local state in one SQLite file under the user's profile folder: the school, the
 * signed-in user with their menu items, and a start address. Each save replaces what was stored,
 * so the readers take the first row of a table.
 */
using System;
using System.IO;
using System.Linq;
using obreto.Library.tables;
using SQLite;

namespace obreto.Library
{
    /// <summary>
    /// The app's local database, one file in the app's data folder: the school, the signed-in user
    /// with the menu, and the start page a notification asked for.
    /// </summary>
    public class DBRepository
    {
        readonly SQLiteConnection db;

        public DBRepository()
        {
            db = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "obreto.db3"));
            db.CreateTable<tbl_school_info>();
            db.CreateTable<tbl_user_info>();
            db.CreateTable<tbl_menu_item>();
            db.CreateTable<tbl_start_url>();
        }

        public tbl_school_info GetSchoolDetails() => db.Table<tbl_school_info>().FirstOrDefault();

        public tbl_user_info GetUserInfo()
        {
            var user = db.Table<tbl_user_info>().FirstOrDefault();
            if (user != null)
                user.menuItems = db.Table<tbl_menu_item>().ToList();
            return user;
        }

        public string GetStartUrl() => db.Table<tbl_start_url>().FirstOrDefault()?.url;

        /// <summary>
        /// The id stays 0, so each call overwrites the same single row that GetStartUrl reads.
        /// </summary>
        public void SetStartUrl(string url) => db.InsertOrReplace(new tbl_start_url { url = url });

        public void SaveSchool(tbl_school_info school)
        {
            db.DeleteAll<tbl_school_info>();
            db.Insert(school);
        }

        public void SaveUser(tbl_user_info user)
        {
            // The deletes and inserts share one transaction, so a failed insert leaves the
            // previous user and menu in place.
            db.RunInTransaction(() =>
            {
                db.DeleteAll<tbl_user_info>();
                db.DeleteAll<tbl_menu_item>();
                db.Insert(user);
                db.InsertAll(user.menuItems);
            });
        }
    }
}
