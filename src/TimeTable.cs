/*
 * SQLite table row for one schedule entry. The id is assigned automatically on insert, and an id
 * of 0 makes SaveItemAsync insert rather than update.
 */
using System;
using SQLite;

namespace App2
{
    public class TimeTable
    {
        [PrimaryKey, AutoIncrement, Unique, NotNull]
        public int id { get; set; }
        [NotNull]
        public string title { get; set; }
        [NotNull]
        public TimeSpan start_time { get; set; }
        [NotNull]
        public TimeSpan end_time { get; set; }
        [NotNull]


        public bool IsViberate { get; set; }
        public string repeat { get; set; }

        public string state { get; set; }

    }
}
