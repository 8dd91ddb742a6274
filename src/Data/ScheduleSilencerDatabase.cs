namespace App2.Data
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using SQLite;
    using App2;
    using App2.View_Model;

    /// <summary>
    /// Layer that interfaces to the local SQLite store.
    /// </summary>
    public class ScheduleSilencerDatabase
    {
        private readonly SQLiteAsyncConnection database;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleSilencerDatabase" /> class for the local store.
        /// </summary>
        /// <param name="dbPath">The name of the database file to create.</param>
        public ScheduleSilencerDatabase(string dbPath)
        {
            // Tables are created once here; CreateTableAsync leaves existing tables and their rows
            // in place.
            this.database = new SQLiteAsyncConnection(dbPath);

            // Creation errors are ignored, so later queries fail instead if a table is missing.
            try
            {
                this.database.CreateTableAsync<TimeTable>().Wait();
                this.database.CreateTableAsync<General>().Wait();
            }
            catch
            {
            }

        }

        public Task<List<TimeTable>> GetItemsAsync()
        {
            return this.database.Table<TimeTable>().ToListAsync();
        }

        /// <summary>
        /// Returns null when no settings row exists yet; callers substitute a new General. The
        /// catch only covers errors thrown while building the query, not ones raised by the
        /// returned task.
        /// </summary>
        public Task<General> GetGeneralAsync()
        {
            try
            {
                return this.database.Table<General>().FirstOrDefaultAsync();
            }
            catch
            {
                return Task.Run(() => { return new General(); });
            }
        }



        public Task<TimeTable> GetItemAsync(int id)
        {
            return this.database.Table<TimeTable>().Where(i => i.id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Add or updates a <see cref="TimeTable"/> in the <see cref="ScheduleSilencerDatabase"/>.
        /// </summary>
        /// <param name="item">The item to add or update to the <see cref="ScheduleSilencerDatabase"/>.</param>
        /// <returns>The <see cref="Task"/> that will add or update the item.</returns>
        public Task<int> SaveItemAsync(TimeTable item)
        {
            // An id of 0 marks a row not yet stored; AutoIncrement assigns the id on insert.
            if (item.id != 0)
            {
                return this.database.UpdateAsync(item);
            }
            else
            {
                return this.database.InsertAsync(item);
            }
        }

        public Task<int> SaveGenSettings(General general)
        {
            if (general.id != 0)
            {
                return this.database.UpdateAsync(general);
            }
            else
            {
                return this.database.InsertAsync(general);
            }
        }

        /// <summary>
        /// Sets the same state on every row in the table at once.
        /// </summary>
        public Task<int> UpdateAll(string value)
        {
            var query = "update Timetable set state=?";
            return database.ExecuteAsync(query, value);

        }

        /// <summary>
        /// Deletes an item in the <see cref="ScheduleSilencerDatabase"/>.
        /// </summary>
        /// <param name="item">The item to temove.</param>
        /// <returns>The <see cref="Task"/> that will delete the item.</returns>
        public Task<int> DeleteItemAsync(TimeTable item)
        {
            return this.database.DeleteAsync(item);
        }
    }
}
