/*
 * Exposes six values kept in CloudPrefs wrappers as plain static properties: three integer stats
 * and three strings. Each private static readonly field is built once with a key, a default value
 * and a persistence type. Each public property reads or writes that field's Value, so callers
 * never handle the wrappers directly.
 */
namespace Trollpants.CloudOnce
{
    public static class CloudVariables
    {
        #region Variables
        /// <summary>
        /// Constructor arguments are the key, the default value and the persistence type. The
        /// integer stats all pass PersistenceType.Highest.
        /// </summary>
        private static readonly global::Trollpants.CloudOnce.CloudPrefs.CloudInt s_memories_stat = new global::Trollpants.CloudOnce.CloudPrefs.CloudInt("memories_stat", 0, global::Trollpants.CloudOnce.CloudPrefs.PersistenceType.Highest);
        private static readonly global::Trollpants.CloudOnce.CloudPrefs.CloudInt s_fate_stat = new global::Trollpants.CloudOnce.CloudPrefs.CloudInt("fate_stat", 0, global::Trollpants.CloudOnce.CloudPrefs.PersistenceType.Highest);
        /// <summary>
        /// The string entries pass PersistenceType.Latest rather than Highest.
        /// </summary>
        private static readonly global::Trollpants.CloudOnce.CloudPrefs.CloudString s_inBetween_InBetweenLastPlayedLevel = new global::Trollpants.CloudOnce.CloudPrefs.CloudString("InBetween_InBetweenLastPlayedLevel", string.Empty, global::Trollpants.CloudOnce.CloudPrefs.PersistenceType.Latest);
        /// <summary>
        /// The died flag is stored as text with the default "false", not as a bool, so callers must
        /// compare or parse the string.
        /// </summary>
        private static readonly global::Trollpants.CloudOnce.CloudPrefs.CloudString s_inBetween_HasDied = new global::Trollpants.CloudOnce.CloudPrefs.CloudString("InBetween_HasDied", "false", global::Trollpants.CloudOnce.CloudPrefs.PersistenceType.Latest);
        private static readonly global::Trollpants.CloudOnce.CloudPrefs.CloudString s_inBetween_InBetweenProgress = new global::Trollpants.CloudOnce.CloudPrefs.CloudString("InBetween_InBetweenProgress", string.Empty, global::Trollpants.CloudOnce.CloudPrefs.PersistenceType.Latest);
        private static readonly global::Trollpants.CloudOnce.CloudPrefs.CloudInt s_hope_stat = new global::Trollpants.CloudOnce.CloudPrefs.CloudInt("hope_stat", 0, global::Trollpants.CloudOnce.CloudPrefs.PersistenceType.Highest);
        #endregion

        #region Properties
        /// <summary>
        /// Getter and setter pass straight through to the wrapper's Value with no check or
        /// conversion. Any rule on the value therefore lives in CloudInt, and the same holds for
        /// every property below.
        /// </summary>
        public static int memories_stat
        {
            get { return s_memories_stat.Value; }
            set { s_memories_stat.Value = value; }
        }

        public static int fate_stat
        {
            get { return s_fate_stat.Value; }
            set { s_fate_stat.Value = value; }
        }

        public static string InBetween_InBetweenLastPlayedLevel
        {
            get { return s_inBetween_InBetweenLastPlayedLevel.Value; }
            set { s_inBetween_InBetweenLastPlayedLevel.Value = value; }
        }

        public static string InBetween_HasDied
        {
            get { return s_inBetween_HasDied.Value; }
            set { s_inBetween_HasDied.Value = value; }
        }

        public static string InBetween_InBetweenProgress
        {
            get { return s_inBetween_InBetweenProgress.Value; }
            set { s_inBetween_InBetweenProgress.Value = value; }
        }

        /// <summary>
        /// Declared after the string properties but set up like the other integer stats.
        /// </summary>
        public static int hope_stat
        {
            get { return s_hope_stat.Value; }
            set { s_hope_stat.Value = value; }
        }
        #endregion
    }
}
