using SQLite;

namespace App2.View_Model
{
    /// <summary>
    /// The single row of general settings: the master switch, notifications and the ring volume
    /// to restore once a window ends.
    /// </summary>
    public class General
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        public int Volume { get; set; }

        public bool Notification { get; set; }

        public bool Scheduler { get; set; }
    }
}
