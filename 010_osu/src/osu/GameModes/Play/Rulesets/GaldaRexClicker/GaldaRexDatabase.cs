/*
 * Keeps the clicker and minigame progress in static fields and saves it to a versioned binary file
 * next to the game. At startup, code either calls ImportFromBeatmapDatabase first, which copies
 * the clicker values from the beatmap database and saves at once, or calls Initialize directly,
 * which loads the file and falls back to fresh defaults. DatabaseVersion also works as the
 * initialized flag: once it is non-zero, both entry points return without touching the fields.
 * DatabaseSerialize and DatabaseDeserialize must agree on field order, and newer fields are read
 * only when the stored version is high enough. The hat helpers treat FloppyBordUnlockedHats as a
 * bitset that can grow.
 */
using System;
using System.IO;
using osu_common.Helpers;

namespace osu.GameModes.Play.Rulesets.GaldaRexClicker
{
    internal static class GaldaRexDatabase
    {
        /// <summary>
        /// Zero means nothing has been loaded or imported yet. After a load it holds the version
        /// read from the file, and that value decides which optional fields DatabaseDeserialize
        /// reads.
        /// </summary>
        internal static int DatabaseVersion = 0;

        /// <summary>
        /// Stored as decimal and written and read through the decimal overloads, so changing its
        /// type means changing both the save and load paths.
        /// </summary>
        internal static decimal GaldaRexClicks = 0;
        internal static bool LadybugNotificationsUnlocked = false;
        internal static bool LadybugButtonsUnlocked = false;
        internal static bool LadybugTriangleUnlocked = false;
        internal static bool LadybugVisualizerUnlocked = false;
        internal static bool LadybugCookieUnlocked = false;
        internal static bool LadybugCatcherUnlocked = false;
        internal static bool LadybugSnowUnlocked = false;
        internal static bool LadybugNotificationsEmojiUnlocked = false;
        internal static bool LadybugClickerFirstRunShown = false;
        /// <summary>
        /// Whenever it is null or empty after an import or a load, it is replaced by a new Guid
        /// string. Initialize's fresh-start path always assigns a new Guid string.
        /// </summary>
        internal static string LadybugSubmissionUniqueId = "";
        internal static int Blackjack2026DealerWins = 0;
        internal static int Blackjack2026PlayerWins = 0;
        internal static int Blackjack2026Ties = 0;
        internal static int Blackjack2017DealerWins = 0;
        internal static int Blackjack2017PlayerWins = 0;
        internal static int PongPlayerWins = 0;
        internal static int PongCpuWins = 0;

        internal static int FloppyBordHighestScore = 0;
        internal static int FloppyBordCoins = 0;
        internal static int FloppyBordTotalScore = 0;
        internal static int FloppyBordTotalCoinsCollected = 0;
        internal static int FloppyBordTotalDeaths = 0;
        // Bitset of unlocked hats (bit i = hat i+1).
        internal static byte[] FloppyBordUnlockedHats = null;

        /// <summary>
        /// Appends the subversion constant when it is non-empty, so each subversion keeps its own
        /// file. With an empty subversion the name is plain GaldaRex.db.
        /// </summary>
        internal static string DATABASE_FILENAME
        {
            get
            {
                if (String.IsNullOrEmpty(Constants.General.SUBVERSION))
                    return "GaldaRex.db";
                return "GaldaRex" + Constants.General.SUBVERSION + ".db";
            }
        }


        /// <summary>
        /// Loads saved progress unless an import already ran. When it starts fresh, the defaults
        /// are set only in memory, and nothing is written until DatabaseSerialize runs.
        /// </summary>
        internal static void Initialize()
        {
            // It is expected that EITHER:
            // - ImportFromBeatmapDatabase was called previously
            // OR:
            // - Ladybug has never been played (or the database was deleted)

            if (DatabaseVersion != 0)
                return; // ok, already initialized from beatmap database

            // attempt to load the database, and migrate if needed
            if (DatabaseDeserialize())
                return;

            // wasn't able to load, start over
            DatabaseVersion = 30050202; // v3.5.02
            // Every field is reset, not just the ones the file lacked, because a failed
            // DatabaseDeserialize may already have assigned some values before it threw.
            GaldaRexClicks = 0;
            LadybugNotificationsUnlocked = false;
            LadybugButtonsUnlocked = false;
            LadybugTriangleUnlocked = false;
            LadybugVisualizerUnlocked = false;
            LadybugCookieUnlocked = false;
            LadybugCatcherUnlocked = false;
            LadybugSnowUnlocked = false;
            LadybugNotificationsEmojiUnlocked = false;
            LadybugClickerFirstRunShown = false;
            LadybugSubmissionUniqueId = Guid.NewGuid().ToString();
            Blackjack2026DealerWins = 0;
            Blackjack2026PlayerWins = 0;
            Blackjack2026Ties = 0;
            Blackjack2017DealerWins = 0;
            Blackjack2017PlayerWins = 0;
            PongPlayerWins = 0;
            PongCpuWins = 0;
            FloppyBordHighestScore = 0;
            FloppyBordCoins = 0;
            FloppyBordTotalScore = 0;
            FloppyBordTotalCoinsCollected = 0;
            FloppyBordTotalDeaths = 0;
            FloppyBordUnlockedHats = new byte[] { 0b_00000001 }; // first hat always unlocked
        }


        /// <summary>
        /// Has an effect only when called before Initialize and before any earlier import, since
        /// both set DatabaseVersion. The clicker unlocks come from the arguments, while the
        /// first-run flag and all minigame stats start at zero. The result is saved right away, so
        /// later starts load from the file instead.
        /// </summary>
        internal static void ImportFromBeatmapDatabase(
            decimal galdaRexClicks,
            bool ladybugNotificationsUnlocked,
            bool ladybugButtonsUnlocked,
            bool ladybugTriangleUnlocked,
            bool ladybugVisualizerUnlocked,
            bool ladybugCookieUnlocked,
            bool ladybugCatcherUnlocked,
            bool ladybugSnowUnlocked,
            bool ladybugNotificationsEmojiUnlocked,
            string ladybugSubmissionUniqueId
        )
        {
            if (DatabaseVersion != 0)
                return;

            // this is a new player, initialize everything from the beatmap database

            DatabaseVersion = 30050202; // v3.5.02
            GaldaRexClicks = galdaRexClicks;
            LadybugNotificationsUnlocked = ladybugNotificationsUnlocked;
            LadybugButtonsUnlocked = ladybugButtonsUnlocked;
            LadybugTriangleUnlocked = ladybugTriangleUnlocked;
            LadybugVisualizerUnlocked = ladybugVisualizerUnlocked;
            LadybugCookieUnlocked = ladybugCookieUnlocked;
            LadybugCatcherUnlocked = ladybugCatcherUnlocked;
            LadybugSnowUnlocked = ladybugSnowUnlocked;
            LadybugNotificationsEmojiUnlocked = ladybugNotificationsEmojiUnlocked;
            LadybugClickerFirstRunShown = false;
            LadybugSubmissionUniqueId = ladybugSubmissionUniqueId;
            if (LadybugSubmissionUniqueId == null || LadybugSubmissionUniqueId.Length == 0)
                LadybugSubmissionUniqueId = Guid.NewGuid().ToString();
            Blackjack2026DealerWins = 0;
            Blackjack2026PlayerWins = 0;
            Blackjack2026Ties = 0;
            Blackjack2017DealerWins = 0;
            Blackjack2017PlayerWins = 0;
            PongPlayerWins = 0;
            PongCpuWins = 0;
            FloppyBordHighestScore = 0;
            FloppyBordCoins = 0;
            FloppyBordTotalScore = 0;
            FloppyBordTotalCoinsCollected = 0;
            FloppyBordTotalDeaths = 0;
            FloppyBordUnlockedHats = new byte[] { 0b_00000001 }; // first hat always unlocked

            DatabaseSerialize();
        }


        /// <summary>
        /// Writes to a temporary file whose name starts with an underscore, then deletes the real
        /// file and renames the temporary one into its place, so an error while writing leaves the
        /// previous file untouched. Any exception is swallowed, so a failed save is silent and the
        /// in-memory values stay as they are.
        /// </summary>
        internal static void DatabaseSerialize()
        {
            try
            {
                using (Stream outStream = File.Open("_" + DATABASE_FILENAME, FileMode.Create))
                using (SerializationWriter sw = new SerializationWriter(outStream))
                {
                    // current database version = v3.5.02
                    sw.Write(30050202);

                    // The version written above is the constant, not DatabaseVersion, so a file
                    // loaded from an older layout is rewritten in the current layout on the next
                    // save. From here on, the field order must match DatabaseDeserialize exactly.
                    sw.Write(GaldaRexClicks);
                    sw.Write(LadybugNotificationsUnlocked);
                    sw.Write(LadybugButtonsUnlocked);
                    sw.Write(LadybugTriangleUnlocked);
                    sw.Write(LadybugVisualizerUnlocked);
                    sw.Write(LadybugCookieUnlocked);
                    sw.Write(LadybugCatcherUnlocked);
                    sw.Write(LadybugSnowUnlocked);
                    sw.Write(LadybugNotificationsEmojiUnlocked);
                    sw.Write(LadybugClickerFirstRunShown);
                    sw.Write(LadybugSubmissionUniqueId);

                    sw.Write(Blackjack2026DealerWins);
                    sw.Write(Blackjack2026PlayerWins);
                    sw.Write(Blackjack2026Ties);
                    sw.Write(Blackjack2017DealerWins);
                    sw.Write(Blackjack2017PlayerWins);
                    sw.Write(PongPlayerWins);
                    sw.Write(PongCpuWins);
                    sw.Write(FloppyBordHighestScore);
                    sw.Write(FloppyBordCoins);
                    sw.Write(FloppyBordTotalScore);
                    sw.Write(FloppyBordTotalCoinsCollected);
                    sw.Write(FloppyBordTotalDeaths);
                    // v3.5.02: variable-length hat unlock bitset (bit i = hat i+1)
                    int hatBytes = FloppyBordUnlockedHats == null ? 0 : FloppyBordUnlockedHats.Length;
                    // The count is written before the bytes so the reader knows how many to read.
                    // A null bitset is stored as a count of zero with no bytes, and the loader
                    // turns that back into a set holding only the first hat.
                    sw.Write(hatBytes);
                    if (hatBytes > 0)
                        sw.Write(FloppyBordUnlockedHats);
                }

                // File.Delete does not throw when the file is missing, so the very first save
                // still reaches the rename.
                File.Delete(DATABASE_FILENAME);
                File.Move("_" + DATABASE_FILENAME, DATABASE_FILENAME);
            }
            catch (Exception)
            {
                // c'est la vie
            }
        }


        /// <summary>
        /// Returns true when the file was read, and false when it is absent or reading threw.
        /// Fields added in later layouts are read only when the stored version is at or above the
        /// version that added them. Otherwise they keep their current in-memory values, which are
        /// the static defaults on a normal startup.
        /// </summary>
        private static bool DatabaseDeserialize()
        {
            if (!File.Exists(DATABASE_FILENAME))
                return false;

            try
            {
                using (Stream inStream = File.Open(DATABASE_FILENAME, FileMode.Open, FileAccess.Read))
                using (SerializationReader sr = new SerializationReader(inStream))
                {
                    DatabaseVersion = sr.ReadInt32();
                    GaldaRexClicks = sr.ReadDecimal();
                    LadybugNotificationsUnlocked = sr.ReadBoolean();
                    LadybugButtonsUnlocked = sr.ReadBoolean();
                    LadybugTriangleUnlocked = sr.ReadBoolean();
                    LadybugVisualizerUnlocked = sr.ReadBoolean();
                    LadybugCookieUnlocked = sr.ReadBoolean();
                    LadybugCatcherUnlocked = sr.ReadBoolean();
                    LadybugSnowUnlocked = sr.ReadBoolean();
                    LadybugNotificationsEmojiUnlocked = sr.ReadBoolean();
                    if (DatabaseVersion >= 30050082) // first-run tutorial flag added
                        LadybugClickerFirstRunShown = sr.ReadBoolean();
                    else
                        LadybugClickerFirstRunShown = false;
                    LadybugSubmissionUniqueId = sr.ReadString();
                    if (LadybugSubmissionUniqueId == null || LadybugSubmissionUniqueId.Length == 0)
                        LadybugSubmissionUniqueId = Guid.NewGuid().ToString();
                    if (DatabaseVersion >= 30050028) // Blackjack 2026 stats added
                    {
                        Blackjack2026DealerWins = sr.ReadInt32();
                        Blackjack2026PlayerWins = sr.ReadInt32();
                        Blackjack2026Ties = sr.ReadInt32();
                        Blackjack2017DealerWins = sr.ReadInt32();
                        Blackjack2017PlayerWins = sr.ReadInt32();
                    }
                    if (DatabaseVersion >= 30050069) // Pong stats added
                    {
                        PongPlayerWins = sr.ReadInt32();
                        PongCpuWins = sr.ReadInt32();
                    }
                    if (DatabaseVersion >= 30050077) // Floppy Bord stats added
                    {
                        FloppyBordHighestScore = sr.ReadInt32();
                        FloppyBordCoins = sr.ReadInt32();
                        FloppyBordTotalScore = sr.ReadInt32();
                        FloppyBordTotalCoinsCollected = sr.ReadInt32();
                        FloppyBordTotalDeaths = sr.ReadInt32();
                    }
                    // Example: a stored count of 0 gives { 0 }, and the OR below turns it into { 1
                    // }, so the first hat stays unlocked even if its saved bit was cleared.
                    if (DatabaseVersion >= 30050078)
                    {
                        int hatBytes = sr.ReadInt32();
                        FloppyBordUnlockedHats = (hatBytes > 0) ? sr.ReadBytes(hatBytes) : new byte[] { 0 };
                        // Guards against the read yielding an empty array, so indexing element 0
                        // below cannot fail.
                        if (FloppyBordUnlockedHats.Length == 0)
                        {
                            FloppyBordUnlockedHats = new byte[] { 0 };
                        }
                        FloppyBordUnlockedHats[0] |= 0b_00000001; // first hat always unlocked
                    }
                    else
                    {
                        FloppyBordUnlockedHats = new byte[] { 0b_00000001 }; // first hat always unlocked
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // The unreadable file is renamed with a tick-stamped .bak suffix, so a later save
                // of the fresh defaults cannot overwrite it. Errors during the rename are ignored,
                // and the method still reports failure.
                try
                {
                    // at least don't destroy the database
                    string backupFile = DATABASE_FILENAME + "." + DateTime.Now.Ticks.ToString() + ".bak";
                    if (File.Exists(DATABASE_FILENAME) && !File.Exists(backupFile))
                        File.Move(DATABASE_FILENAME, backupFile);
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Hat indices start at 1: hat n maps to bit (n-1)%8 of byte (n-1)/8. Example: hat 10 gives
        /// i = 9, byte 1, bit 1, mask 0b10. An index below 1, a null set, or a byte past the end of
        /// the array all read as locked.
        /// </summary>
        internal static bool FloppyBordHatUnlocked(int hatIndex)
        {
            if (hatIndex < 1)
                return false;
            int i = hatIndex - 1;
            int byteIndex = i / 8;
            int bitIndex = i % 8;
            if (FloppyBordUnlockedHats == null || byteIndex >= FloppyBordUnlockedHats.Length)
                return false;
            return (FloppyBordUnlockedHats[byteIndex] & (1 << bitIndex)) != 0;
        }

        /// <summary>
        /// Grows the bitset as needed before setting the bit. Example: unlocking hat 17 on a
        /// one-byte set gives byteIndex 2, so the array grows to 3 bytes, the first byte is copied
        /// and the new bytes start at zero.
        /// </summary>
        internal static void UnlockFloppyBordHat(int hatIndex)
        {
            if (hatIndex < 1)
                return;
            int i = hatIndex - 1;
            int byteIndex = i / 8;
            int bitIndex = i % 8;
            EnsureFloppyBordHatCapacity(byteIndex + 1);
            FloppyBordUnlockedHats[byteIndex] |= (byte)(1 << bitIndex);
        }

        /// <summary>
        /// Never grows the array: a hat beyond the stored bytes already reads as locked, so
        /// clearing it does nothing. Hat 1 can be cleared here, and the loader sets its bit again
        /// on the next load.
        /// </summary>
        internal static void LockFloppyBordHat(int hatIndex)
        {
            if (hatIndex < 1 || FloppyBordUnlockedHats == null)
                return;
            int i = hatIndex - 1;
            int byteIndex = i / 8;
            int bitIndex = i % 8;
            if (byteIndex >= FloppyBordUnlockedHats.Length)
                return;
            FloppyBordUnlockedHats[byteIndex] &= (byte)~(1 << bitIndex);
        }

        /// <summary>
        /// Existing bytes are kept and new ones start at zero. A null set becomes an all-zero array
        /// of the required length, and the array never shrinks.
        /// </summary>
        private static void EnsureFloppyBordHatCapacity(int requiredBytes)
        {
            if (FloppyBordUnlockedHats == null)
            {
                FloppyBordUnlockedHats = new byte[requiredBytes];
                return;
            }
            if (FloppyBordUnlockedHats.Length >= requiredBytes)
                return;
            byte[] newSet = new byte[requiredBytes];
            Array.Copy(FloppyBordUnlockedHats, newSet, FloppyBordUnlockedHats.Length);
            FloppyBordUnlockedHats = newSet;
        }
    }
}
