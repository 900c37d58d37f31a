/*
 * Exposes each localized string of the embedded resource set "Translations.Resources.Translations"
 * as a static read-only property. Every property passes its own key literal, together with the
 * shared resourceCulture, to one lazily created ResourceManager, so each read resolves the text
 * afresh. Setting Culture changes which translation every later read returns, across the whole
 * process. Leaving Culture null defers to the calling thread's CurrentUICulture. A key found in no
 * culture of the fallback chain yields null, while an embedded resource set that cannot be found
 * makes the first lookup throw.
 */
namespace Translations.Resources
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds no instance state: every member is static, so an instance offers nothing the static
    /// members do not. DebuggerNonUserCode lets a debugger running with Just My Code step over
    /// these getters. GeneratedCode marks the class as produced from a resource file, so hand edits
    /// here can be overwritten when the class is regenerated.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    public class Translations
    {
        /// <summary>
        /// Null until the first read of ResourceManager, then reused for the rest of the process.
        /// The manager keeps each culture's resource set once loaded, so later property reads do
        /// not reopen the embedded resources.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Starts null, and GetString treats a null culture as the current thread's
        /// CurrentUICulture. Because the field is static, one assignment changes the culture for
        /// every thread that reads a property afterwards.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Empty because every lookup goes through static members; constructing an instance sets up
        /// nothing and is not needed to read any string.
        /// </summary>
        public Translations()
        {
        }

        /// <summary>
        /// Shared lookup object behind every property. Callers can also use it directly for keys
        /// that have no property here. EditorBrowsable Advanced only hides it from some
        /// IntelliSense views; it stays public.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                // ReferenceEquals compares references only, so no equality overload runs. There is
                // no lock: two threads reading at the same moment can each build a manager, and
                // whichever assignment lands last is the one kept.
                if (ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the manifest name of the embedded neutral
                    // resources, namespace plus resource file name. If the two differ, the first
                    // GetString throws MissingManifestResourceException. Passing this class's
                    // assembly makes the manager search for satellite assemblies of other cultures
                    // relative to it.
                    resourceMan = new ResourceManager("Translations.Resources.Translations", typeof(Translations).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the UI culture for every property read in the process. For example, with a
        /// French culture assigned, ADVANCED_BUTTON returns the French-French entry if it exists,
        /// otherwise the neutral French one, otherwise the neutral resources.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                // Returns the stored override, or null when none was set; it never reports the
                // thread culture that a null value falls back to.
                return resourceCulture;
            }
            set
            {
                // Performs no validation and raises no event. Strings that callers already fetched
                // keep their old language; only later reads see the new culture. Assigning null
                // restores the per-thread CurrentUICulture behaviour.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Every property below follows one pattern: its getter passes a key literal identical to
        /// the property name to GetString, along with resourceCulture. The literal, not the
        /// property name, decides what is found, and matching is case-sensitive by default.
        /// </summary>
        public static string ADVANCED_ANTI_GHOST
        {
            get
            {
                // Returns null when no culture in the fallback chain holds this key. It throws
                // InvalidOperationException if an entry of that name exists but is not a string.
                return ResourceManager.GetString("ADVANCED_ANTI_GHOST", resourceCulture);
            }
        }

        /// <summary>
        /// Nothing in this class caches the string. Each read repeats the GetString call; only the
        /// resource set behind it is kept by the manager.
        /// </summary>
        public static string ADVANCED_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Separate key from ADVANCED_BUTTON; nothing here derives one from the other. Fallback
        /// happens per key, so a translation file that lacks only this entry still serves its other
        /// keys in its own language.
        /// </summary>
        public static string ADVANCED_BUTTON_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_BUTTON_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved against resourceCulture as it stands at the moment of the read, so two reads
        /// separated by a Culture assignment can return different languages.
        /// </summary>
        public static string ADVANCED_COUPLE_COUNTING
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_COUPLE_COUNTING", resourceCulture);
            }
        }

        /// <summary>
        /// The key is matched whole. A resource entry whose name carries an extra prefix or suffix
        /// is not found, and the getter then returns null.
        /// </summary>
        public static string ADVANCED_DISCRIMINATION_SENSITIVITY
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_DISCRIMINATION_SENSITIVITY", resourceCulture);
            }
        }

        /// <summary>
        /// ADVANCED_RESET_PATHMAP further down writes PATHMAP without an underscore. Each literal
        /// must match its own resource entry exactly, so the two spellings are not interchangeable.
        /// </summary>
        public static string ADVANCED_DISPLAY_PATH_MAP
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_DISPLAY_PATH_MAP", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the entry's text exactly as stored; this class adds no trimming, formatting or
        /// default text of its own.
        /// </summary>
        public static string ADVANCED_ENABLED
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_ENABLED", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the HIGH key and of ADVANCED_LOW_TOOLTIP; no value is shared or computed
        /// between them.
        /// </summary>
        public static string ADVANCED_HIGH_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_HIGH_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// The low and high tooltip keys differ by one word, so a typo in either literal silently
        /// yields null rather than the other entry's text.
        /// </summary>
        public static string ADVANCED_LOW_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_LOW_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// Concatenating a null result contributes nothing, because C# string concatenation treats
        /// null as empty. Calling an instance method such as Length on it throws
        /// NullReferenceException.
        /// </summary>
        public static string ADVANCED_MESSAGEBOX_SETTING_FAILED
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_MESSAGEBOX_SETTING_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// A short key like this is still looked up in full, through the same culture fallback
        /// chain as every longer key.
        /// </summary>
        public static string ADVANCED_ON
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_ON", resourceCulture);
            }
        }

        /// <summary>
        /// RESET_PATH_MAP later in the class is a third, distinct key. Renaming either literal
        /// changes which entry is read, even if the property name stays the same.
        /// </summary>
        public static string ADVANCED_RESET_PATHMAP
        {
            get
            {
                return ResourceManager.GetString("ADVANCED_RESET_PATHMAP", resourceCulture);
            }
        }

        /// <summary>
        /// Declaration order has no effect on lookup. Properties can be moved within the class
        /// without changing what any of them returns.
        /// </summary>
        public static string APP_MESSAGEBOX_FOLDER_ERROR
        {
            get
            {
                return ResourceManager.GetString("APP_MESSAGEBOX_FOLDER_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from ISOLATED_STORAGE_ERROR further down; the APP_MESSAGEBOX_ prefix is part of
        /// the literal, not a namespace the manager understands.
        /// </summary>
        public static string APP_MESSAGEBOX_ISOLATED_STORAGE_ERROR
        {
            get
            {
                return ResourceManager.GetString("APP_MESSAGEBOX_ISOLATED_STORAGE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// APPLIED, APPLY_FAILED and APPLYING_COUNTLINES share a stem but are three unrelated
        /// lookups; none falls back to another when missing.
        /// </summary>
        public static string APPLIED
        {
            get
            {
                return ResourceManager.GetString("APPLIED", resourceCulture);
            }
        }

        /// <summary>
        /// If only the neutral resources define this key, every culture receives the neutral text,
        /// because fallback ends at the neutral set.
        /// </summary>
        public static string APPLY_FAILED
        {
            get
            {
                return ResourceManager.GetString("APPLY_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other getters, this performs no string formatting. If the stored text holds
        /// composite-format placeholders, filling them is up to the caller.
        /// </summary>
        public static string APPLYING_COUNTLINES
        {
            get
            {
                return ResourceManager.GetString("APPLYING_COUNTLINES", resourceCulture);
            }
        }

        /// <summary>
        /// First of the BACKUP_ keys. Each is read independently through the shared manager, so
        /// loading the set happens only once however many of them are read.
        /// </summary>
        public static string BACKUP_BUTTON
        {
            get
            {
                return ResourceManager.GetString("BACKUP_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the key is absent, so a missing translation shows
        /// up as missing text, not as an exception at this point.
        /// </summary>
        public static string BACKUP_DIALOG
        {
            get
            {
                return ResourceManager.GetString("BACKUP_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Passing a null result as the format argument of string.Format throws
        /// ArgumentNullException; this getter does not substitute an empty string.
        /// </summary>
        public static string BACKUP_FAILED
        {
            get
            {
                return ResourceManager.GetString("BACKUP_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Lookup ignores the property's return context. The same text comes back whether it is
        /// used as a file name, a label or anything else.
        /// </summary>
        public static string BACKUP_FILE
        {
            get
            {
                return ResourceManager.GetString("BACKUP_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved per read; no flag in this class remembers whether the key was found before.
        /// </summary>
        public static string BACKUP_OVERWRITE_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("BACKUP_OVERWRITE_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        /// BACKUP_RESTORE_BUTTON and RESTORE_BUTTON further down are separate entries and can hold
        /// different text in each culture.
        /// </summary>
        public static string BACKUP_RESTORE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("BACKUP_RESTORE_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Case-sensitive match by default: a resource entry named with different capitalisation
        /// would not be returned here.
        /// </summary>
        public static string BOARD_TYPE
        {
            get
            {
                return ResourceManager.GetString("BOARD_TYPE", resourceCulture);
            }
        }

        /// <summary>
        /// Returns whatever text the resource file holds under this key; nothing here reads
        /// assembly attributes.
        /// </summary>
        public static string BUILD_VERSION
        {
            get
            {
                return ResourceManager.GetString("BUILD_VERSION", resourceCulture);
            }
        }

        /// <summary>
        /// Each tooltip key in this class is fetched the same way as button and dialog keys; the
        /// suffix carries no special handling.
        /// </summary>
        public static string CALENDAR_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("CALENDAR_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// A generic word key like this is one shared entry; every caller that reads it gets the
        /// same text for the active culture.
        /// </summary>
        public static string CANCEL
        {
            get
            {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }

        /// <summary>
        /// COMPARE_CEILING and RESTORE_COUNTERS_CEILING later are separate keys with their own
        /// entries, independent of this one.
        /// </summary>
        public static string CEILING
        {
            get
            {
                return ResourceManager.GetString("CEILING", resourceCulture);
            }
        }

        /// <summary>
        /// The getter has no side effects beyond the manager loading and caching a resource set on
        /// first use of a culture.
        /// </summary>
        public static string CLEAR
        {
            get
            {
                return ResourceManager.GetString("CLEAR", resourceCulture);
            }
        }

        /// <summary>
        /// Thread culture is consulted only while resourceCulture is null. Once Culture is
        /// assigned, every thread reads the same language from this key.
        /// </summary>
        public static string CLOSE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("CLOSE_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// The key is the two letters as written, matched case-sensitively like every other
        /// literal.
        /// </summary>
        public static string CM
        {
            get
            {
                return ResourceManager.GetString("CM", resourceCulture);
            }
        }

        /// <summary>
        /// COMMS_ID, DEVICE_ID, ID and SITE_ID are four separate keys; none of them is built from
        /// another.
        /// </summary>
        public static string COMMS_ID
        {
            get
            {
                return ResourceManager.GetString("COMMS_ID", resourceCulture);
            }
        }

        /// <summary>
        /// First of the COMPARE_ keys; each returns null on its own when missing, with no
        /// group-level check.
        /// </summary>
        public static string COMPARE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("COMPARE_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Kept apart from CEILING so that each entry can be translated differently; the code does
        /// not enforce any relation between them.
        /// </summary>
        public static string COMPARE_CEILING
        {
            get
            {
                return ResourceManager.GetString("COMPARE_CEILING", resourceCulture);
            }
        }

        /// <summary>
        /// Text only: this getter touches no file system and performs no comparison; it just
        /// returns the string stored under the key.
        /// </summary>
        public static string COMPARE_FAIL_FILE
        {
            get
            {
                return ResourceManager.GetString("COMPARE_FAIL_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// If resourceCulture names a culture with no satellite assembly, the manager falls back to
        /// the neutral resources rather than throwing.
        /// </summary>
        public static string COMPARE_FAIL_UNITS
        {
            get
            {
                return ResourceManager.GetString("COMPARE_FAIL_UNITS", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from OPEN_FILE, RESTORE_FILE and BACKUP_FILE; each FILE key needs its own
        /// entry.
        /// </summary>
        public static string COMPARE_FILE
        {
            get
            {
                return ResourceManager.GetString("COMPARE_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// Looked up the same way whether or not any other COMPARE_ key exists in the active
        /// culture's file.
        /// </summary>
        public static string COMPARE_FLASH_SETTING
        {
            get
            {
                return ResourceManager.GetString("COMPARE_FLASH_SETTING", resourceCulture);
            }
        }

        /// <summary>
        /// Because the value is not cached here, editing the resource file and rebuilding changes
        /// the result without touching this class.
        /// </summary>
        public static string COMPARE_MISMATCH_FAIL
        {
            get
            {
                return ResourceManager.GetString("COMPARE_MISMATCH_FAIL", resourceCulture);
            }
        }

        /// <summary>
        /// The manager searches cultures from most specific to neutral and stops at the first
        /// resource set that contains this key.
        /// </summary>
        public static string COMPARE_STATUS
        {
            get
            {
                return ResourceManager.GetString("COMPARE_STATUS", resourceCulture);
            }
        }

        /// <summary>
        /// The CONFIG_DIALOG_MESSAGEBOX_ keys pair plain messages with _TITLE variants; each title
        /// is an independent key, so a caller must read both.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_CLOSE
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_CLOSE", resourceCulture);
            }
        }

        /// <summary>
        /// Reading this does not also load the matching _TITLE entry; the next property is a
        /// separate call.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_DEFAULT
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_DEFAULT", resourceCulture);
            }
        }

        /// <summary>
        /// Paired by name only with CONFIG_DIALOG_MESSAGEBOX_DEFAULT; if one exists and the other
        /// is missing, one returns text and the other returns null.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_DEFAULT_TITLE
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_DEFAULT_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// Returns text only; the getter has no notion of any device state the message may concern.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_PERMANENT
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_PERMANENT", resourceCulture);
            }
        }

        /// <summary>
        /// Like its neighbours, resolved through resourceCulture with per-key fallback to the
        /// neutral set.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_PROGRAM
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_PROGRAM", resourceCulture);
            }
        }

        /// <summary>
        /// The RESET_ERRORS message and its title differ only by the _TITLE suffix in the literal;
        /// swapping the literals would swap the texts shown.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_RESET_ERRORS
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_RESET_ERRORS", resourceCulture);
            }
        }

        /// <summary>
        /// Read on demand; nothing here ties this title's culture to the culture used when the
        /// message body was fetched.
        /// </summary>
        public static string CONFIG_DIALOG_MESSAGEBOX_RESET_ERRORS_TITLE
        {
            get
            {
                return ResourceManager.GetString("CONFIG_DIALOG_MESSAGEBOX_RESET_ERRORS_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// CONNECT_BUTTON and CONNECTION differ by suffix only; each has its own entry in every
        /// resource file.
        /// </summary>
        public static string CONNECT_BUTTON
        {
            get
            {
                return ResourceManager.GetString("CONNECT_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// First of the CONNECTION_ keys; the prefix groups them by name but the code treats each
        /// one separately.
        /// </summary>
        public static string CONNECTION
        {
            get
            {
                return ResourceManager.GetString("CONNECTION", resourceCulture);
            }
        }

        /// <summary>
        /// Lookup is identical for every CONNECTION_ variant; only the literal passed to GetString
        /// changes.
        /// </summary>
        public static string CONNECTION_COMPORT
        {
            get
            {
                return ResourceManager.GetString("CONNECTION_COMPORT", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from IP_ADDRESS and IP_TEXT further down; no shared value links these entries.
        /// </summary>
        public static string CONNECTION_IP
        {
            get
            {
                return ResourceManager.GetString("CONNECTION_IP", resourceCulture);
            }
        }

        /// <summary>
        /// Text for a message, fetched on demand; the getter neither shows nor formats it.
        /// </summary>
        public static string CONNECTION_MESSAGEBOX_IP
        {
            get
            {
                return ResourceManager.GetString("CONNECTION_MESSAGEBOX_IP", resourceCulture);
            }
        }

        /// <summary>
        /// The _TEXT suffix is part of the key literal and has no meaning to the manager.
        /// </summary>
        public static string CONNECTION_TEXT
        {
            get
            {
                return ResourceManager.GetString("CONNECTION_TEXT", resourceCulture);
            }
        }

        /// <summary>
        /// RESTORE_MESSAGEBOX_NEXT_CONTINUE later is a longer, distinct key; a plain substring
        /// match never occurs.
        /// </summary>
        public static string CONTINUE
        {
            get
            {
                return ResourceManager.GetString("CONTINUE", resourceCulture);
            }
        }

        /// <summary>
        /// COUNT_LINE_1 has an underscore before the digit while COUNTS_LINE1 further down does
        /// not. Both spellings must match their own entries exactly.
        /// </summary>
        public static string COUNT_LINE_1
        {
            get
            {
                return ResourceManager.GetString("COUNT_LINE_1", resourceCulture);
            }
        }

        /// <summary>
        /// The digit is part of the literal, not an index: the getter takes no argument and always
        /// reads this one key.
        /// </summary>
        public static string COUNT_LINE_2
        {
            get
            {
                return ResourceManager.GetString("COUNT_LINE_2", resourceCulture);
            }
        }

        /// <summary>
        /// First of the COUNT_MODE keys; each mode name below is a separate entry rather than a
        /// suffix appended at run time.
        /// </summary>
        public static string COUNT_MODE
        {
            get
            {
                return ResourceManager.GetString("COUNT_MODE", resourceCulture);
            }
        }

        /// <summary>
        /// Looked up whole; the manager does not compose COUNT_MODE and ANTI_DITHER into one key.
        /// </summary>
        public static string COUNT_MODE_ANTI_DITHER
        {
            get
            {
                return ResourceManager.GetString("COUNT_MODE_ANTI_DITHER", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the other COUNT_MODE_ entries; a missing one returns null without
        /// affecting the rest.
        /// </summary>
        public static string COUNT_MODE_DEFERRED
        {
            get
            {
                return ResourceManager.GetString("COUNT_MODE_DEFERRED", resourceCulture);
            }
        }

        /// <summary>
        /// Same lookup as its siblings, with the same fallback to the neutral resources when the
        /// active culture lacks it.
        /// </summary>
        public static string COUNT_MODE_IMMEDIATE
        {
            get
            {
                return ResourceManager.GetString("COUNT_MODE_IMMEDIATE", resourceCulture);
            }
        }

        /// <summary>
        /// The literal mixes letters and an underscore before TURNS, and it must match the resource
        /// entry character for character.
        /// </summary>
        public static string COUNT_MODE_U_TURNS
        {
            get
            {
                return ResourceManager.GetString("COUNT_MODE_U_TURNS", resourceCulture);
            }
        }

        /// <summary>
        /// The _DIALOG keys throughout the class are fetched like any other; the suffix triggers no
        /// window behaviour here.
        /// </summary>
        public static string COUNTER_SETTINGS_DIALOG
        {
            get
            {
                return ResourceManager.GetString("COUNTER_SETTINGS_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// One shared entry; every read in the same culture returns equal text.
        /// </summary>
        public static string COUNTERS
        {
            get
            {
                return ResourceManager.GetString("COUNTERS", resourceCulture);
            }
        }

        /// <summary>
        /// First of the COUNTLINE_ keys, spelled without an underscore between COUNT and LINE,
        /// unlike COUNT_LINE_1 above.
        /// </summary>
        public static string COUNTLINE_ACTION
        {
            get
            {
                return ResourceManager.GetString("COUNTLINE_ACTION", resourceCulture);
            }
        }

        /// <summary>
        /// Tooltip text only; this class holds no reference to the control that displays it.
        /// </summary>
        public static string COUNTLINE_MIDPOINT_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("COUNTLINE_MIDPOINT_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from COUNTLINE_MIDPOINT_TOOLTIP; the two need separate translations.
        /// </summary>
        public static string COUNTLINE_POINT_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("COUNTLINE_POINT_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// The shortest COUNTLINE tooltip key; it is still matched exactly, not as a prefix of the
        /// longer ones.
        /// </summary>
        public static string COUNTLINE_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("COUNTLINE_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// COUNTS_ keys start here; the trailing S makes them different literals from the COUNT_
        /// keys above.
        /// </summary>
        public static string COUNTS_DIALOG
        {
            get
            {
                return ResourceManager.GetString("COUNTS_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// No underscore before the digit, unlike COUNT_LINE_1, so the two keys cannot share one
        /// resource entry.
        /// </summary>
        public static string COUNTS_LINE1
        {
            get
            {
                return ResourceManager.GetString("COUNTS_LINE1", resourceCulture);
            }
        }

        /// <summary>
        /// Mirrors COUNTS_LINE1 with a different digit in the literal; neither derives from the
        /// other.
        /// </summary>
        public static string COUNTS_LINE2
        {
            get
            {
                return ResourceManager.GetString("COUNTS_LINE2", resourceCulture);
            }
        }

        /// <summary>
        /// Message, failure and title variants of COUNTS_MESSAGEBOX_RESET are three independent
        /// lookups.
        /// </summary>
        public static string COUNTS_MESSAGEBOX_RESET
        {
            get
            {
                return ResourceManager.GetString("COUNTS_MESSAGEBOX_RESET", resourceCulture);
            }
        }

        /// <summary>
        /// Read separately from the success text; if only one of them is translated, the two can
        /// appear in different languages.
        /// </summary>
        public static string COUNTS_MESSAGEBOX_RESET_FAILED
        {
            get
            {
                return ResourceManager.GetString("COUNTS_MESSAGEBOX_RESET_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// The _TITLE suffix is the only difference from COUNTS_MESSAGEBOX_RESET; mismatching it
        /// would return the body text instead.
        /// </summary>
        public static string COUNTS_MESSAGEBOX_RESET_TITLE
        {
            get
            {
                return ResourceManager.GetString("COUNTS_MESSAGEBOX_RESET_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// Button text; the getter triggers no reset and has no side effects.
        /// </summary>
        public static string COUNTS_RESET_BUTTON
        {
            get
            {
                return ResourceManager.GetString("COUNTS_RESET_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Returns stored text only; nothing here reads a clock or formats a date.
        /// </summary>
        public static string DATE_TIME
        {
            get
            {
                return ResourceManager.GetString("DATE_TIME", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CONFIG_DIALOG_MESSAGEBOX_DEFAULT and UPLOAD_DEFAULT; they share a word,
        /// not an entry.
        /// </summary>
        public static string DEFAULT_BUTTON
        {
            get
            {
                return ResourceManager.GetString("DEFAULT_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// First of the DEVICE keys; each longer DEVICE_ key below is a distinct literal.
        /// </summary>
        public static string DEVICE
        {
            get
            {
                return ResourceManager.GetString("DEVICE", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved like every other key, with no link to any device data.
        /// </summary>
        public static string DEVICE_COVERAGE
        {
            get
            {
                return ResourceManager.GetString("DEVICE_COVERAGE", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from VALIDATION_CC_DEVICE_ID later, which has its own entry.
        /// </summary>
        public static string DEVICE_ID
        {
            get
            {
                return ResourceManager.GetString("DEVICE_ID", resourceCulture);
            }
        }

        /// <summary>
        /// DEVICE_SETTINGS, DEVICE_SETTINGS_BUTTON and its tooltip are three keys; reading one does
        /// not fetch the others.
        /// </summary>
        public static string DEVICE_SETTINGS
        {
            get
            {
                return ResourceManager.GetString("DEVICE_SETTINGS", resourceCulture);
            }
        }

        /// <summary>
        /// Exact literal match, so the _BUTTON suffix must be present in the resource entry's name
        /// too.
        /// </summary>
        public static string DEVICE_SETTINGS_BUTTON
        {
            get
            {
                return ResourceManager.GetString("DEVICE_SETTINGS_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// The longest of the DEVICE_SETTINGS keys, and still an independent lookup with its own
        /// fallback.
        /// </summary>
        public static string DEVICE_SETTINGS_BUTTON_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("DEVICE_SETTINGS_BUTTON_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// First of the ERROR_ keys; each is fetched on demand with no grouping logic.
        /// </summary>
        public static string ERROR_DIALOG
        {
            get
            {
                return ResourceManager.GetString("ERROR_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// ERROR_EMAIL_BRANDED and ERROR_EMAIL_UNBRANDED are fetched independently; nothing in this
        /// class chooses between them.
        /// </summary>
        public static string ERROR_EMAIL_BRANDED
        {
            get
            {
                return ResourceManager.GetString("ERROR_EMAIL_BRANDED", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart of the BRANDED key by name only; it returns null on its own if missing.
        /// </summary>
        public static string ERROR_EMAIL_UNBRANDED
        {
            get
            {
                return ResourceManager.GetString("ERROR_EMAIL_UNBRANDED", resourceCulture);
            }
        }

        /// <summary>
        /// Button text only; the getter changes no storage setting.
        /// </summary>
        public static string ERROR_INCREASE_STORAGE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ERROR_INCREASE_STORAGE_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Returns a message string; it records nothing itself.
        /// </summary>
        public static string ERROR_RECORD_CRASH_FAILED
        {
            get
            {
                return ResourceManager.GetString("ERROR_RECORD_CRASH_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Text for a button; the getter does not restart anything.
        /// </summary>
        public static string ERROR_RELAUNCH_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ERROR_RELAUNCH_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Returns text only, and nothing here checks it for characters that are invalid in file
        /// names. A caller using it as a path gets the text exactly as translated.
        /// </summary>
        public static string ERROR_REPORT_FILENAME
        {
            get
            {
                return ResourceManager.GetString("ERROR_REPORT_FILENAME", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ERRORS_WARNINGS_SAVE_BUTTON; similar names do not share an entry.
        /// </summary>
        public static string ERROR_SAVELOG_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ERROR_SAVELOG_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from ERRORS_WARNINGS_FILE_ERROR_SAVING further down.
        /// </summary>
        public static string ERROR_SAVING_REPORT
        {
            get
            {
                return ResourceManager.GetString("ERROR_SAVING_REPORT", resourceCulture);
            }
        }

        /// <summary>
        /// Paired by name with ERROR_SUCCESS_UNBRANDED; the class offers no switch that picks one
        /// for the caller.
        /// </summary>
        public static string ERROR_SUCCESS_BRANDED
        {
            get
            {
                return ResourceManager.GetString("ERROR_SUCCESS_BRANDED", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the BRANDED variant; both need entries in each translated file to avoid
        /// falling back.
        /// </summary>
        public static string ERROR_SUCCESS_UNBRANDED
        {
            get
            {
                return ResourceManager.GetString("ERROR_SUCCESS_UNBRANDED", resourceCulture);
            }
        }

        /// <summary>
        /// ERROR_TEXT1 to ERROR_TEXT4 are four separate keys; the digit is not a parameter and no
        /// loop builds these names.
        /// </summary>
        public static string ERROR_TEXT1
        {
            get
            {
                return ResourceManager.GetString("ERROR_TEXT1", resourceCulture);
            }
        }

        /// <summary>
        /// Its own literal; a missing TEXT2 does not fall back to TEXT1.
        /// </summary>
        public static string ERROR_TEXT2
        {
            get
            {
                return ResourceManager.GetString("ERROR_TEXT2", resourceCulture);
            }
        }

        /// <summary>
        /// Looked up exactly like the other numbered ERROR_TEXT keys.
        /// </summary>
        public static string ERROR_TEXT3
        {
            get
            {
                return ResourceManager.GetString("ERROR_TEXT3", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the numbered ERROR_TEXT keys; a fifth would need its own property and resource
        /// entry.
        /// </summary>
        public static string ERROR_TEXT4
        {
            get
            {
                return ResourceManager.GetString("ERROR_TEXT4", resourceCulture);
            }
        }

        /// <summary>
        /// Plural word key, separate from ERROR_DIALOG and the ERRORS_WARNINGS_ keys.
        /// </summary>
        public static string ERRORS
        {
            get
            {
                return ResourceManager.GetString("ERRORS", resourceCulture);
            }
        }

        /// <summary>
        /// First of the ERRORS_WARNINGS_ keys; the prefix is part of each literal.
        /// </summary>
        public static string ERRORS_WARNINGS_ALL_DEVICES
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_ALL_DEVICES", resourceCulture);
            }
        }

        /// <summary>
        /// Button text; independent of RESET_ERRORS_AND_WARNINGS_BUTTON later.
        /// </summary>
        public static string ERRORS_WARNINGS_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Dialog caption fetched like any other key; it opens nothing.
        /// </summary>
        public static string ERRORS_WARNINGS_DIALOG
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// ERROR_SAVING and SAVE_PASSED are separate keys; the getters report no actual save
        /// result.
        /// </summary>
        public static string ERRORS_WARNINGS_FILE_ERROR_SAVING
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_FILE_ERROR_SAVING", resourceCulture);
            }
        }

        /// <summary>
        /// Returns fixed text; it says nothing about whether a save happened.
        /// </summary>
        public static string ERRORS_WARNINGS_FILE_SAVE_PASSED
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_FILE_SAVE_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Tooltip text, looked up with the same culture rules as every key.
        /// </summary>
        public static string ERRORS_WARNINGS_LIST_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_LIST_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// The _SAVE_BUTTON suffix is part of the literal; ERROR_SAVELOG_BUTTON above is a
        /// different entry.
        /// </summary>
        public static string ERRORS_WARNINGS_SAVE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_SAVE_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from ERRORS_WARNINGS_ALL_DEVICES; the two can be translated independently.
        /// </summary>
        public static string ERRORS_WARNINGS_SELECTED_DEVICE
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_SELECTED_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        /// ERRORS_WARNINGS_TEXT1 to TEXT4 are four separate literals, unrelated to the ERROR_TEXT
        /// keys above.
        /// </summary>
        public static string ERRORS_WARNINGS_TEXT1
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_TEXT1", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry; no fallback to TEXT1 when TEXT2 is missing.
        /// </summary>
        public static string ERRORS_WARNINGS_TEXT2
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_TEXT2", resourceCulture);
            }
        }

        /// <summary>
        /// Read exactly like its numbered neighbours.
        /// </summary>
        public static string ERRORS_WARNINGS_TEXT3
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_TEXT3", resourceCulture);
            }
        }

        /// <summary>
        /// Final numbered ERRORS_WARNINGS text key.
        /// </summary>
        public static string ERRORS_WARNINGS_TEXT4
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_TEXT4", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; the getter computes no total.
        /// </summary>
        public static string ERRORS_WARNINGS_TOTAL
        {
            get
            {
                return ResourceManager.GetString("ERRORS_WARNINGS_TOTAL", resourceCulture);
            }
        }

        /// <summary>
        /// EW_ keys are separate literals from the ERRORS_WARNINGS_ ones; the abbreviation is not
        /// expanded anywhere.
        /// </summary>
        public static string EW_MESSAGEBOX_DIAGNOSTICS_CLEARED
        {
            get
            {
                return ResourceManager.GetString("EW_MESSAGEBOX_DIAGNOSTICS_CLEARED", resourceCulture);
            }
        }

        /// <summary>
        /// Failure counterpart of EW_MESSAGEBOX_DIAGNOSTICS_CLEARED, fetched independently.
        /// </summary>
        public static string EW_MESSAGEBOX_DIAGNOSTICS_FAILED
        {
            get
            {
                return ResourceManager.GetString("EW_MESSAGEBOX_DIAGNOSTICS_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Body and _TITLE variants are two lookups; a caller showing both reads both properties.
        /// </summary>
        public static string EW_MESSAGEBOX_RESET
        {
            get
            {
                return ResourceManager.GetString("EW_MESSAGEBOX_RESET", resourceCulture);
            }
        }

        /// <summary>
        /// Title key differing from EW_MESSAGEBOX_RESET only by suffix.
        /// </summary>
        public static string EW_MESSAGEBOX_RESET_TITLE
        {
            get
            {
                return ResourceManager.GetString("EW_MESSAGEBOX_RESET_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// Plain message key, resolved with the usual per-key culture fallback.
        /// </summary>
        public static string EXCESS_VOLTAGE
        {
            get
            {
                return ResourceManager.GetString("EXCESS_VOLTAGE", resourceCulture);
            }
        }

        /// <summary>
        /// Reading this cannot itself raise an error beyond what GetString throws for a missing
        /// resource set or a non-string entry.
        /// </summary>
        public static string FATAL_ERROR
        {
            get
            {
                return ResourceManager.GetString("FATAL_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// FEATURE_UNAVAILABLE and FEATURES_UNAVAILABLE differ by one letter; each must match its
        /// own entry.
        /// </summary>
        public static string FEATURE_UNAVAILABLE
        {
            get
            {
                return ResourceManager.GetString("FEATURE_UNAVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        /// Plural-named counterpart; missing it returns null even if the singular key exists.
        /// </summary>
        public static string FEATURES_UNAVAILABLE
        {
            get
            {
                return ResourceManager.GetString("FEATURES_UNAVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        /// FILE_OPERATIONS_ keys mention dialogs but the getters show none; they return text.
        /// </summary>
        public static string FILE_OPERATIONS_OPEN_DIALOG_FAIL
        {
            get
            {
                return ResourceManager.GetString("FILE_OPERATIONS_OPEN_DIALOG_FAIL", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from the OPEN_DIALOG_FAIL key.
        /// </summary>
        public static string FILE_OPERATIONS_SAVE_DIALOG_FAIL
        {
            get
            {
                return ResourceManager.GetString("FILE_OPERATIONS_SAVE_DIALOG_FAIL", resourceCulture);
            }
        }

        /// <summary>
        /// Button text, shared by every caller reading it in the same culture.
        /// </summary>
        public static string FINISH_BUTTON
        {
            get
            {
                return ResourceManager.GetString("FINISH_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// FLIP_LINE1_BUTTON, FLIP_LINE2_BUTTON and FLIP_LINES_BUTTON are three literals; the last
        /// is not built from the other two.
        /// </summary>
        public static string FLIP_LINE1_BUTTON
        {
            get
            {
                return ResourceManager.GetString("FLIP_LINE1_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// The digit is fixed in the literal; there is no way to pass a line number.
        /// </summary>
        public static string FLIP_LINE2_BUTTON
        {
            get
            {
                return ResourceManager.GetString("FLIP_LINE2_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the numbered FLIP keys.
        /// </summary>
        public static string FLIP_LINES_BUTTON
        {
            get
            {
                return ResourceManager.GetString("FLIP_LINES_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// GLOBAL_BUTTON and GLOBAL_SETTINGS_BUTTON are separate entries despite the shared prefix.
        /// </summary>
        public static string GLOBAL_BUTTON
        {
            get
            {
                return ResourceManager.GetString("GLOBAL_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Longer literal, so the shorter GLOBAL_BUTTON is never returned in its place.
        /// </summary>
        public static string GLOBAL_SETTINGS_BUTTON
        {
            get
            {
                return ResourceManager.GetString("GLOBAL_SETTINGS_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Dialog caption text, fetched like any other key.
        /// </summary>
        public static string GLOBAL_SETTINGS_DIALOG
        {
            get
            {
                return ResourceManager.GetString("GLOBAL_SETTINGS_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from TIME_ZONE further down; both need their own entries.
        /// </summary>
        public static string GLOBAL_TIMEZONE
        {
            get
            {
                return ResourceManager.GetString("GLOBAL_TIMEZONE", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; the getter reads no hardware state.
        /// </summary>
        public static string HARDWARE_FLAG
        {
            get
            {
                return ResourceManager.GetString("HARDWARE_FLAG", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from MOUNTING_HEIGHT and VALIDATION_CC_HEIGHT.
        /// </summary>
        public static string HEIGHT
        {
            get
            {
                return ResourceManager.GetString("HEIGHT", resourceCulture);
            }
        }

        /// <summary>
        /// Word key independent of ADVANCED_HIGH_TOOLTIP.
        /// </summary>
        public static string HIGH
        {
            get
            {
                return ResourceManager.GetString("HIGH", resourceCulture);
            }
        }

        /// <summary>
        /// Two-letter key matched exactly; COMMS_ID, DEVICE_ID and SITE_ID do not fall back to it.
        /// </summary>
        public static string ID
        {
            get
            {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }

        /// <summary>
        /// Message text only; no ID comparison happens here.
        /// </summary>
        public static string ID_CLASH
        {
            get
            {
                return ResourceManager.GetString("ID_CLASH", resourceCulture);
            }
        }

        /// <summary>
        /// Same lookup pattern; a null result means the key is absent from every culture searched.
        /// </summary>
        public static string ID_NOT_CONFIGURED
        {
            get
            {
                return ResourceManager.GetString("ID_NOT_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        /// Unit label paired by name with CM; each returns its own entry.
        /// </summary>
        public static string INCHES
        {
            get
            {
                return ResourceManager.GetString("INCHES", resourceCulture);
            }
        }

        /// <summary>
        /// First of the IP_ keys; every one is an independent lookup.
        /// </summary>
        public static string IP_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("IP_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        /// Button text for the IP_CONFIG group, separate from IP_CONFIG_DIALOG.
        /// </summary>
        public static string IP_CONFIG_BUTTON
        {
            get
            {
                return ResourceManager.GetString("IP_CONFIG_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Dialog caption; distinct literal from IP_CONFIG_BUTTON.
        /// </summary>
        public static string IP_CONFIG_DIALOG
        {
            get
            {
                return ResourceManager.GetString("IP_CONFIG_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Label text only; nothing here validates an address.
        /// </summary>
        public static string IP_GATEWAY
        {
            get
            {
                return ResourceManager.GetString("IP_GATEWAY", resourceCulture);
            }
        }

        /// <summary>
        /// Returns label text, not any stored password.
        /// </summary>
        public static string IP_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("IP_PASSWORD", resourceCulture);
            }
        }

        /// <summary>
        /// Separate key from IP_PASSWORD, translated independently.
        /// </summary>
        public static string IP_PASSWORD_CONFIRM
        {
            get
            {
                return ResourceManager.GetString("IP_PASSWORD_CONFIRM", resourceCulture);
            }
        }

        /// <summary>
        /// Label text resolved with the usual culture rules.
        /// </summary>
        public static string IP_SUBNET
        {
            get
            {
                return ResourceManager.GetString("IP_SUBNET", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from CONNECTION_IP and IP_ADDRESS.
        /// </summary>
        public static string IP_TEXT
        {
            get
            {
                return ResourceManager.GetString("IP_TEXT", resourceCulture);
            }
        }

        /// <summary>
        /// The APP_MESSAGEBOX_ variant above is a different key; the two can differ in wording.
        /// </summary>
        public static string ISOLATED_STORAGE_ERROR
        {
            get
            {
                return ResourceManager.GetString("ISOLATED_STORAGE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Single-word key; exact, case-sensitive match.
        /// </summary>
        public static string LENS
        {
            get
            {
                return ResourceManager.GetString("LENS", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RESET_LINES_BUTTON and FLIP_LINES_BUTTON.
        /// </summary>
        public static string LINES_BUTTON
        {
            get
            {
                return ResourceManager.GetString("LINES_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// LOADING_ANIMATION_ keys return text; the getters drive no animation.
        /// </summary>
        public static string LOADING_ANIMATION_CONNECTING
        {
            get
            {
                return ResourceManager.GetString("LOADING_ANIMATION_CONNECTING", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from LOADING_ANIMATION_FAILED_IP; the shorter key is never returned for the
        /// longer one.
        /// </summary>
        public static string LOADING_ANIMATION_FAILED
        {
            get
            {
                return ResourceManager.GetString("LOADING_ANIMATION_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Longer literal with its own entry and its own fallback.
        /// </summary>
        public static string LOADING_ANIMATION_FAILED_IP
        {
            get
            {
                return ResourceManager.GetString("LOADING_ANIMATION_FAILED_IP", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the entry stored under this key; it does not report the value of Culture.
        /// </summary>
        public static string LOCALE
        {
            get
            {
                return ResourceManager.GetString("LOCALE", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; no interval value is read.
        /// </summary>
        public static string LOG_INTERVAL
        {
            get
            {
                return ResourceManager.GetString("LOG_INTERVAL", resourceCulture);
            }
        }

        /// <summary>
        /// Word key, independent of ADVANCED_LOW_TOOLTIP.
        /// </summary>
        public static string LOW
        {
            get
            {
                return ResourceManager.GetString("LOW", resourceCulture);
            }
        }

        /// <summary>
        /// Plural label, separate from the RELAY_NODE_CONFIG_MASTER_ keys.
        /// </summary>
        public static string MASTERS
        {
            get
            {
                return ResourceManager.GetString("MASTERS", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from MENU_TOOLTIP and the MENU_MESSAGEBOX_ keys.
        /// </summary>
        public static string MENU_BUTTON
        {
            get
            {
                return ResourceManager.GetString("MENU_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// MENU_MESSAGEBOX_FLIPLINE1 and its _TITLE are separate lookups; FLIPLINE2 has no _TITLE
        /// property in this class.
        /// </summary>
        public static string MENU_MESSAGEBOX_FLIPLINE1
        {
            get
            {
                return ResourceManager.GetString("MENU_MESSAGEBOX_FLIPLINE1", resourceCulture);
            }
        }

        /// <summary>
        /// Title key for the FLIPLINE1 message, fetched separately from the body.
        /// </summary>
        public static string MENU_MESSAGEBOX_FLIPLINE1_TITLE
        {
            get
            {
                return ResourceManager.GetString("MENU_MESSAGEBOX_FLIPLINE1_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// Body text for the second flip line; a caller wanting a title must read another key.
        /// </summary>
        public static string MENU_MESSAGEBOX_FLIPLINE2
        {
            get
            {
                return ResourceManager.GetString("MENU_MESSAGEBOX_FLIPLINE2", resourceCulture);
            }
        }

        /// <summary>
        /// Body and title of RESET_LINES are two entries, each with its own fallback.
        /// </summary>
        public static string MENU_MESSAGEBOX_RESET_LINES
        {
            get
            {
                return ResourceManager.GetString("MENU_MESSAGEBOX_RESET_LINES", resourceCulture);
            }
        }

        /// <summary>
        /// Title key differing only by the _TITLE suffix.
        /// </summary>
        public static string MENU_MESSAGEBOX_RESET_LINES_TITLE
        {
            get
            {
                return ResourceManager.GetString("MENU_MESSAGEBOX_RESET_LINES_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// Tooltip text resolved like every other key.
        /// </summary>
        public static string MENU_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("MENU_TOOLTIP", resourceCulture);
            }
        }

        /// <summary>
        /// Plural word key; one entry shared by all readers.
        /// </summary>
        public static string MESSAGES
        {
            get
            {
                return ResourceManager.GetString("MESSAGES", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HEIGHT; the MOUNTING_ prefix makes it a different literal.
        /// </summary>
        public static string MOUNTING_HEIGHT
        {
            get
            {
                return ResourceManager.GetString("MOUNTING_HEIGHT", resourceCulture);
            }
        }

        /// <summary>
        /// Paired by name with PREVIOUS_BUTTON; no code links them.
        /// </summary>
        public static string NEXT_BUTTON
        {
            get
            {
                return ResourceManager.GetString("NEXT_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RELAY_NODE_CONFIG and the RELAY_NODE_CONFIG_ keys.
        /// </summary>
        public static string NODE_CONFIG_BUTTON
        {
            get
            {
                return ResourceManager.GetString("NODE_CONFIG_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; the getter builds no list.
        /// </summary>
        public static string NODE_LIST
        {
            get
            {
                return ResourceManager.GetString("NODE_LIST", resourceCulture);
            }
        }

        /// <summary>
        /// NODE_NOT_POLLED and NODE_NOT_RESPONDING are independent status texts.
        /// </summary>
        public static string NODE_NOT_POLLED
        {
            get
            {
                return ResourceManager.GetString("NODE_NOT_POLLED", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from NODE_NOT_POLLED.
        /// </summary>
        public static string NODE_NOT_RESPONDING
        {
            get
            {
                return ResourceManager.GetString("NODE_NOT_RESPONDING", resourceCulture);
            }
        }

        /// <summary>
        /// Plural key, distinct from NODE_LIST and NODE_CONFIG_BUTTON.
        /// </summary>
        public static string NODES
        {
            get
            {
                return ResourceManager.GetString("NODES", resourceCulture);
            }
        }

        /// <summary>
        /// Two-letter key matched exactly as written.
        /// </summary>
        public static string OF
        {
            get
            {
                return ResourceManager.GetString("OF", resourceCulture);
            }
        }

        /// <summary>
        /// Button text shared by every reader in the same culture.
        /// </summary>
        public static string OK_BUTTON
        {
            get
            {
                return ResourceManager.GetString("OK_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from COMPARE_FILE and RESTORE_FILE.
        /// </summary>
        public static string OPEN_FILE
        {
            get
            {
                return ResourceManager.GetString("OPEN_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// Message text; nothing here detects overlap.
        /// </summary>
        public static string OVERLAPPING_UNITS
        {
            get
            {
                return ResourceManager.GetString("OVERLAPPING_UNITS", resourceCulture);
            }
        }

        /// <summary>
        /// PERMANENT_ALL_BUTTON and PERMANENT_BUTTON are two literals; the shorter is never
        /// returned for the longer.
        /// </summary>
        public static string PERMANENT_ALL_BUTTON
        {
            get
            {
                return ResourceManager.GetString("PERMANENT_ALL_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from UPLOAD_PERMANENT and CONFIG_DIALOG_MESSAGEBOX_PERMANENT.
        /// </summary>
        public static string PERMANENT_BUTTON
        {
            get
            {
                return ResourceManager.GetString("PERMANENT_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart by name of NEXT_BUTTON.
        /// </summary>
        public static string PREVIOUS_BUTTON
        {
            get
            {
                return ResourceManager.GetString("PREVIOUS_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from UPLOAD_PROGRAM and CONFIG_DIALOG_MESSAGEBOX_PROGRAM.
        /// </summary>
        public static string PROGRAM_BUTTON
        {
            get
            {
                return ResourceManager.GetString("PROGRAM_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// RADIO_IMPERIAL and RADIO_METRIC are independent label keys.
        /// </summary>
        public static string RADIO_IMPERIAL
        {
            get
            {
                return ResourceManager.GetString("RADIO_IMPERIAL", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from RADIO_IMPERIAL.
        /// </summary>
        public static string RADIO_METRIC
        {
            get
            {
                return ResourceManager.GetString("RADIO_METRIC", resourceCulture);
            }
        }

        /// <summary>
        /// Message text only; the getter reads nothing else.
        /// </summary>
        public static string READ_FAILED
        {
            get
            {
                return ResourceManager.GetString("READ_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// RELAY_1 has an underscore before the digit, RELAY1_COUNTLINE_PW below does not; both
        /// must match their entries exactly.
        /// </summary>
        public static string RELAY_1
        {
            get
            {
                return ResourceManager.GetString("RELAY_1", resourceCulture);
            }
        }

        /// <summary>
        /// The digit is fixed in the literal; there is no parameterised relay lookup.
        /// </summary>
        public static string RELAY_2
        {
            get
            {
                return ResourceManager.GetString("RELAY_2", resourceCulture);
            }
        }

        /// <summary>
        /// First of the RELAY_ word keys; each is a separate entry.
        /// </summary>
        public static string RELAY_ASSIGN_TO
        {
            get
            {
                return ResourceManager.GetString("RELAY_ASSIGN_TO", resourceCulture);
            }
        }

        /// <summary>
        /// Button text, distinct from RELAY_CONFIG_DIALOG.
        /// </summary>
        public static string RELAY_CONFIG_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RELAY_CONFIG_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Caption text, separate from the button key.
        /// </summary>
        public static string RELAY_CONFIG_DIALOG
        {
            get
            {
                return ResourceManager.GetString("RELAY_CONFIG_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; the getter enables nothing.
        /// </summary>
        public static string RELAY_ENABLE
        {
            get
            {
                return ResourceManager.GetString("RELAY_ENABLE", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RELAY1_HEARTBEAT_PERIOD and RELAY2_HEARTBEAT_PERIOD.
        /// </summary>
        public static string RELAY_HEARTBEAT
        {
            get
            {
                return ResourceManager.GetString("RELAY_HEARTBEAT", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from LINES_BUTTON; the RELAY_ prefix is part of the literal.
        /// </summary>
        public static string RELAY_LINES
        {
            get
            {
                return ResourceManager.GetString("RELAY_LINES", resourceCulture);
            }
        }

        /// <summary>
        /// RELAY_NODE_CONFIG is also the prefix of the keys that follow, but the manager never
        /// treats it as a group; each literal is looked up whole.
        /// </summary>
        public static string RELAY_NODE_CONFIG
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG", resourceCulture);
            }
        }

        /// <summary>
        /// _NODES and _TOOL variants of CONFIGURED are separate keys.
        /// </summary>
        public static string RELAY_NODE_CONFIG_CONFIGURED_NODES
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_CONFIGURED_NODES", resourceCulture);
            }
        }

        /// <summary>
        /// Tooltip-style counterpart of RELAY_NODE_CONFIG_CONFIGURED_NODES, fetched independently.
        /// </summary>
        public static string RELAY_NODE_CONFIG_CONFIGURED_TOOL
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_CONFIGURED_TOOL", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing digit is part of the literal, not an argument, so this getter always reads
        /// the same entry.
        /// </summary>
        public static string RELAY_NODE_CONFIG_ERROR_MASTER0
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_ERROR_MASTER0", resourceCulture);
            }
        }

        /// <summary>
        /// Different digit, different entry; it does not fall back to the MASTER0 key.
        /// </summary>
        public static string RELAY_NODE_CONFIG_ERROR_MASTER2
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_ERROR_MASTER2", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct literal ending in _UNCONF.
        /// </summary>
        public static string RELAY_NODE_CONFIG_ERROR_UNCONF
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_ERROR_UNCONF", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from MASTERS and the CONFIGURED keys.
        /// </summary>
        public static string RELAY_NODE_CONFIG_MASTER_NODES
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_MASTER_NODES", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart of RELAY_NODE_CONFIG_MASTER_NODES by name only.
        /// </summary>
        public static string RELAY_NODE_CONFIG_MASTER_TOOL
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_MASTER_TOOL", resourceCulture);
            }
        }

        /// <summary>
        /// Message text, resolved like every other key.
        /// </summary>
        public static string RELAY_NODE_CONFIG_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_MESSAGE", resourceCulture);
            }
        }

        /// <summary>
        /// UNCONFIGURED_NODES and UNCONFIGURED_TOOL are two literals with their own entries.
        /// </summary>
        public static string RELAY_NODE_CONFIG_UNCONFIGURED_NODES
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_UNCONFIGURED_NODES", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from the _NODES variant.
        /// </summary>
        public static string RELAY_NODE_CONFIG_UNCONFIGURED_TOOL
        {
            get
            {
                return ResourceManager.GetString("RELAY_NODE_CONFIG_UNCONFIGURED_TOOL", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; no period value is read.
        /// </summary>
        public static string RELAY_PERIOD
        {
            get
            {
                return ResourceManager.GetString("RELAY_PERIOD", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from the RELAY1_ and RELAY2_ pulse width keys.
        /// </summary>
        public static string RELAY_PULSE_WIDTH
        {
            get
            {
                return ResourceManager.GetString("RELAY_PULSE_WIDTH", resourceCulture);
            }
        }

        /// <summary>
        /// Single-word suffix key with its own entry.
        /// </summary>
        public static string RELAY_QUICK
        {
            get
            {
                return ResourceManager.GetString("RELAY_QUICK", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from DEVICE_SETTINGS and GLOBAL_SETTINGS_DIALOG.
        /// </summary>
        public static string RELAY_SETTINGS
        {
            get
            {
                return ResourceManager.GetString("RELAY_SETTINGS", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; the getter changes no configuration.
        /// </summary>
        public static string RELAY_UNCONFIGURE
        {
            get
            {
                return ResourceManager.GetString("RELAY_UNCONFIGURE", resourceCulture);
            }
        }

        /// <summary>
        /// RELAY1_ and RELAY2_ keys come in matching sets, but each of the eight is its own literal
        /// and entry.
        /// </summary>
        public static string RELAY1_COUNTLINE_PW
        {
            get
            {
                return ResourceManager.GetString("RELAY1_COUNTLINE_PW", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from the RELAY2_ counterpart and from RELAY_PERIOD.
        /// </summary>
        public static string RELAY1_HEARTBEAT_PERIOD
        {
            get
            {
                return ResourceManager.GetString("RELAY1_HEARTBEAT_PERIOD", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RELAY1_COUNTLINE_PW despite the shared _PW suffix.
        /// </summary>
        public static string RELAY1_HEARTBEAT_PW
        {
            get
            {
                return ResourceManager.GetString("RELAY1_HEARTBEAT_PW", resourceCulture);
            }
        }

        /// <summary>
        /// Label text resolved with the usual per-key fallback.
        /// </summary>
        public static string RELAY1_POLARITY
        {
            get
            {
                return ResourceManager.GetString("RELAY1_POLARITY", resourceCulture);
            }
        }

        /// <summary>
        /// Same shape as RELAY1_COUNTLINE_PW with a different digit; no shared entry.
        /// </summary>
        public static string RELAY2_COUNTLINE_PW
        {
            get
            {
                return ResourceManager.GetString("RELAY2_COUNTLINE_PW", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the RELAY1_ period key.
        /// </summary>
        public static string RELAY2_HEARTBEAT_PERIOD
        {
            get
            {
                return ResourceManager.GetString("RELAY2_HEARTBEAT_PERIOD", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from RELAY1_HEARTBEAT_PW.
        /// </summary>
        public static string RELAY2_HEARTBEAT_PW
        {
            get
            {
                return ResourceManager.GetString("RELAY2_HEARTBEAT_PW", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the numbered relay keys; each was read with its own literal.
        /// </summary>
        public static string RELAY2_POLARITY
        {
            get
            {
                return ResourceManager.GetString("RELAY2_POLARITY", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RESET_LINES_BUTTON and COUNTS_RESET_BUTTON.
        /// </summary>
        public static string RESET_ALL_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RESET_ALL_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ERRORS_WARNINGS_BUTTON.
        /// </summary>
        public static string RESET_ERRORS_AND_WARNINGS_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RESET_ERRORS_AND_WARNINGS_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from MENU_MESSAGEBOX_RESET_LINES.
        /// </summary>
        public static string RESET_LINES_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RESET_LINES_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Third path-map key, separate from ADVANCED_RESET_PATHMAP and ADVANCED_DISPLAY_PATH_MAP.
        /// </summary>
        public static string RESET_PATH_MAP
        {
            get
            {
                return ResourceManager.GetString("RESET_PATH_MAP", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from BACKUP_RESTORE_BUTTON.
        /// </summary>
        public static string RESTORE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RESTORE_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// RESTORE_COUNTERS_ keys start here; each is its own entry.
        /// </summary>
        public static string RESTORE_COUNTERS_CEILING
        {
            get
            {
                return ResourceManager.GetString("RESTORE_COUNTERS_CEILING", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RESTORE_FILE and COMPARE_FILE.
        /// </summary>
        public static string RESTORE_COUNTERS_FILE
        {
            get
            {
                return ResourceManager.GetString("RESTORE_COUNTERS_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// Caption text fetched on demand.
        /// </summary>
        public static string RESTORE_DIALOG
        {
            get
            {
                return ResourceManager.GetString("RESTORE_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RESTORE_ID_ERROR and RESTORE_MESSAGEBOX_ERROR.
        /// </summary>
        public static string RESTORE_ERROR
        {
            get
            {
                return ResourceManager.GetString("RESTORE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Label text with its own entry.
        /// </summary>
        public static string RESTORE_FILE
        {
            get
            {
                return ResourceManager.GetString("RESTORE_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RESTORE_MESSAGEBOX_ID_ERROR.
        /// </summary>
        public static string RESTORE_ID_ERROR
        {
            get
            {
                return ResourceManager.GetString("RESTORE_ID_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// RESTORE_MESSAGE and RESTORE_MESSAGE2 are independent; the second does not fall back to
        /// the first.
        /// </summary>
        public static string RESTORE_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGE", resourceCulture);
            }
        }

        /// <summary>
        /// The digit is fixed in the literal.
        /// </summary>
        public static string RESTORE_MESSAGE2
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGE2", resourceCulture);
            }
        }

        /// <summary>
        /// First of the RESTORE_MESSAGEBOX_ keys; each is read separately.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_CLASH
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_CLASH", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RESTORE_ERROR.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_ERROR
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RESTORE_FILE.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_FILE
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RESTORE_ID_ERROR.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_ID_ERROR
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_ID_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// RESTORE_MESSAGEBOX_NEXT and its _CONTINUE variant are two entries.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_NEXT
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_NEXT", resourceCulture);
            }
        }

        /// <summary>
        /// Longer literal; the shorter NEXT key is never returned for it.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_NEXT_CONTINUE
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_NEXT_CONTINUE", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from CONFIG_DIALOG_MESSAGEBOX_PROGRAM.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_PROGRAM
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_PROGRAM", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; nothing is summed here.
        /// </summary>
        public static string RESTORE_MESSAGEBOX_TOTAL
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MESSAGEBOX_TOTAL", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from WIZARD_MIXED_TYPE_NETWORK_ERROR; each needs its own translation.
        /// </summary>
        public static string RESTORE_MIXED_NETWORK_ERROR_MSG
        {
            get
            {
                return ResourceManager.GetString("RESTORE_MIXED_NETWORK_ERROR_MSG", resourceCulture);
            }
        }

        /// <summary>
        /// Label text resolved with the usual culture rules.
        /// </summary>
        public static string RESTORE_SUMMARY
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SUMMARY", resourceCulture);
            }
        }

        /// <summary>
        /// RESTORE_TEXT1 to RESTORE_TEXT3 are separate literals, unrelated to ERROR_TEXT keys.
        /// </summary>
        public static string RESTORE_TEXT1
        {
            get
            {
                return ResourceManager.GetString("RESTORE_TEXT1", resourceCulture);
            }
        }

        /// <summary>
        /// No fallback to TEXT1 when this key is missing.
        /// </summary>
        public static string RESTORE_TEXT2
        {
            get
            {
                return ResourceManager.GetString("RESTORE_TEXT2", resourceCulture);
            }
        }

        /// <summary>
        /// Final numbered RESTORE text key.
        /// </summary>
        public static string RESTORE_TEXT3
        {
            get
            {
                return ResourceManager.GetString("RESTORE_TEXT3", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from UPLOAD_DEVICES_UNCONFIGURED.
        /// </summary>
        public static string RESTORE_UNCONFIGURED_UNITS
        {
            get
            {
                return ResourceManager.GetString("RESTORE_UNCONFIGURED_UNITS", resourceCulture);
            }
        }

        /// <summary>
        /// Button text shared by all readers in the same culture.
        /// </summary>
        public static string RETRY_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RETRY_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// The number is part of the key literal, not a parameter; the getter takes no argument and
        /// always reads this one entry.
        /// </summary>
        public static string RULE_FAIL_127
        {
            get
            {
                return ResourceManager.GetString("RULE_FAIL_127", resourceCulture);
            }
        }

        /// <summary>
        /// RULE_FAIL_ keys have UPLOAD_RULE_FAIL_ counterparts further down; each pair is two
        /// separate entries.
        /// </summary>
        public static string RULE_FAIL_FAR_APART
        {
            get
            {
                return ResourceManager.GetString("RULE_FAIL_FAR_APART", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of RULE_FAIL_FAR_APART.
        /// </summary>
        public static string RULE_FAIL_TOO_CLOSE
        {
            get
            {
                return ResourceManager.GetString("RULE_FAIL_TOO_CLOSE", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from UPLOAD_RULE_FAIL_UNIQUE.
        /// </summary>
        public static string RULE_FAIL_UNIQUE
        {
            get
            {
                return ResourceManager.GetString("RULE_FAIL_UNIQUE", resourceCulture);
            }
        }

        /// <summary>
        /// Button text, distinct from UPLOAD_STARTING_WIZARD.
        /// </summary>
        public static string RUN_WIZARD_BUTTON
        {
            get
            {
                return ResourceManager.GetString("RUN_WIZARD_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from WIZARD_RESCAN.
        /// </summary>
        public static string SCAN_BUTTON
        {
            get
            {
                return ResourceManager.GetString("SCAN_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; no serial number is read.
        /// </summary>
        public static string SERIAL_NUMBER
        {
            get
            {
                return ResourceManager.GetString("SERIAL_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        /// Short word key matched exactly; SET_DATE_TIME_BUTTON is a different literal.
        /// </summary>
        public static string SET
        {
            get
            {
                return ResourceManager.GetString("SET", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from DATE_TIME.
        /// </summary>
        public static string SET_DATE_TIME_BUTTON
        {
            get
            {
                return ResourceManager.GetString("SET_DATE_TIME_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// SITE_ID and SITE_NAME are independent of their VALIDATION_CC_ counterparts.
        /// </summary>
        public static string SITE_ID
        {
            get
            {
                return ResourceManager.GetString("SITE_ID", resourceCulture);
            }
        }

        /// <summary>
        /// Label text with its own entry.
        /// </summary>
        public static string SITE_NAME
        {
            get
            {
                return ResourceManager.GetString("SITE_NAME", resourceCulture);
            }
        }

        /// <summary>
        /// Text only, resolved like every other key.
        /// </summary>
        public static string STILL_AT
        {
            get
            {
                return ResourceManager.GetString("STILL_AT", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from GLOBAL_TIMEZONE, which has no underscore inside TIMEZONE.
        /// </summary>
        public static string TIME_ZONE
        {
            get
            {
                return ResourceManager.GetString("TIME_ZONE", resourceCulture);
            }
        }

        /// <summary>
        /// Label text with its own entry.
        /// </summary>
        public static string UNIT_DESCRIPTOR
        {
            get
            {
                return ResourceManager.GetString("UNIT_DESCRIPTOR", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from WIZARD_UNIT_MEASUREMENT, which uses the singular UNIT.
        /// </summary>
        public static string UNITS_MEASUREMENT
        {
            get
            {
                return ResourceManager.GetString("UNITS_MEASUREMENT", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from APPLY_FAILED.
        /// </summary>
        public static string UPDATE_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPDATE_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// UPDATING_COUNTLINES and APPLYING_COUNTLINES are different literals.
        /// </summary>
        public static string UPDATING_COUNTLINES
        {
            get
            {
                return ResourceManager.GetString("UPDATING_COUNTLINES", resourceCulture);
            }
        }

        /// <summary>
        /// First of the UPLOAD_ keys; most come as base, _FAILED and _PASSED triples, each an
        /// independent lookup.
        /// </summary>
        public static string UPLOAD_BACKUP_PASSED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_BACKUP_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Base key of the UPLOAD_DEFAULT triple.
        /// </summary>
        public static string UPLOAD_DEFAULT
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEFAULT", resourceCulture);
            }
        }

        /// <summary>
        /// Failure text, read separately from the base and success keys.
        /// </summary>
        public static string UPLOAD_DEFAULT_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEFAULT_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success text; UPLOAD_DEFAULT_PASSED_MELNEFEN below is another entry.
        /// </summary>
        public static string UPLOAD_DEFAULT_PASSED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEFAULT_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// The suffix is part of the literal as written; this entry is separate from
        /// UPLOAD_DEFAULT_PASSED.
        /// </summary>
        public static string UPLOAD_DEFAULT_PASSED_MELNEFEN
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEFAULT_PASSED_MELNEFEN", resourceCulture);
            }
        }

        /// <summary>
        /// UPLOAD_DEVICES_ keys are three separate entries.
        /// </summary>
        public static string UPLOAD_DEVICES_CONFIGURED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEVICES_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; nothing is counted here.
        /// </summary>
        public static string UPLOAD_DEVICES_FOUND
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEVICES_FOUND", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RESTORE_UNCONFIGURED_UNITS.
        /// </summary>
        public static string UPLOAD_DEVICES_UNCONFIGURED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_DEVICES_UNCONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from RESTORE_MESSAGEBOX_NEXT.
        /// </summary>
        public static string UPLOAD_NEXT
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_NEXT", resourceCulture);
            }
        }

        /// <summary>
        /// UPLOAD_OPENING and its _FAILED variant are two lookups.
        /// </summary>
        public static string UPLOAD_OPENING
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_OPENING", resourceCulture);
            }
        }

        /// <summary>
        /// Failure counterpart of UPLOAD_OPENING.
        /// </summary>
        public static string UPLOAD_OPENING_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_OPENING_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// UPLOAD_PERMANENT and UPLOAD_PERMANENT_ALL each have their own _FAILED and _PASSED keys,
        /// six entries in all.
        /// </summary>
        public static string UPLOAD_PERMANENT
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PERMANENT", resourceCulture);
            }
        }

        /// <summary>
        /// Base key of the _ALL set, distinct from UPLOAD_PERMANENT.
        /// </summary>
        public static string UPLOAD_PERMANENT_ALL
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PERMANENT_ALL", resourceCulture);
            }
        }

        /// <summary>
        /// Failure text for the _ALL set.
        /// </summary>
        public static string UPLOAD_PERMANENT_ALL_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PERMANENT_ALL_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success text for the _ALL set.
        /// </summary>
        public static string UPLOAD_PERMANENT_ALL_PASSED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PERMANENT_ALL_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Failure text for the single set, separate from the _ALL failure.
        /// </summary>
        public static string UPLOAD_PERMANENT_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PERMANENT_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success text for the single set.
        /// </summary>
        public static string UPLOAD_PERMANENT_PASSED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PERMANENT_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// UPLOAD_PRE_CHECK and its _FAILED variant are two entries.
        /// </summary>
        public static string UPLOAD_PRE_CHECK
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PRE_CHECK", resourceCulture);
            }
        }

        /// <summary>
        /// Failure counterpart of UPLOAD_PRE_CHECK.
        /// </summary>
        public static string UPLOAD_PRE_CHECK_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PRE_CHECK_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Base key of the UPLOAD_PROGRAM triple.
        /// </summary>
        public static string UPLOAD_PROGRAM
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PROGRAM", resourceCulture);
            }
        }

        /// <summary>
        /// Failure text for UPLOAD_PROGRAM.
        /// </summary>
        public static string UPLOAD_PROGRAM_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PROGRAM_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success text for UPLOAD_PROGRAM.
        /// </summary>
        public static string UPLOAD_PROGRAM_PASSED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_PROGRAM_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Base key of the UPLOAD_RESTORE triple.
        /// </summary>
        public static string UPLOAD_RESTORE
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RESTORE", resourceCulture);
            }
        }

        /// <summary>
        /// Failure text for UPLOAD_RESTORE.
        /// </summary>
        public static string UPLOAD_RESTORE_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RESTORE_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success text for UPLOAD_RESTORE.
        /// </summary>
        public static string UPLOAD_RESTORE_PASSED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RESTORE_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart of RULE_FAIL_127 with the UPLOAD_ prefix; the digits are again fixed in the
        /// literal.
        /// </summary>
        public static string UPLOAD_RULE_FAIL_127
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RULE_FAIL_127", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RULE_FAIL_FAR_APART.
        /// </summary>
        public static string UPLOAD_RULE_FAIL_FAR_APART
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RULE_FAIL_FAR_APART", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RULE_FAIL_TOO_CLOSE.
        /// </summary>
        public static string UPLOAD_RULE_FAIL_TOO_CLOSE
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RULE_FAIL_TOO_CLOSE", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the UPLOAD_RULE_FAIL_ keys.
        /// </summary>
        public static string UPLOAD_RULE_FAIL_UNIQUE
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_RULE_FAIL_UNIQUE", resourceCulture);
            }
        }

        /// <summary>
        /// UPLOAD_STARTING_WIZARD and its _FAILED variant are two entries.
        /// </summary>
        public static string UPLOAD_STARTING_WIZARD
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_STARTING_WIZARD", resourceCulture);
            }
        }

        /// <summary>
        /// Failure counterpart, looked up independently.
        /// </summary>
        public static string UPLOAD_STARTING_WIZARD_FAILED
        {
            get
            {
                return ResourceManager.GetString("UPLOAD_STARTING_WIZARD_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; no network setting is read.
        /// </summary>
        public static string USE_DHCP
        {
            get
            {
                return ResourceManager.GetString("USE_DHCP", resourceCulture);
            }
        }

        /// <summary>
        /// Text stored under this key, returned exactly as held.
        /// </summary>
        public static string USER_STRING
        {
            get
            {
                return ResourceManager.GetString("USER_STRING", resourceCulture);
            }
        }

        /// <summary>
        /// VALIDATION_CC_ keys return message text; the getters validate nothing.
        /// </summary>
        public static string VALIDATION_CC_COMMS_ID
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_COMMS_ID", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from DEVICE_ID.
        /// </summary>
        public static string VALIDATION_CC_DEVICE_ID
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_DEVICE_ID", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HEIGHT and MOUNTING_HEIGHT.
        /// </summary>
        public static string VALIDATION_CC_HEIGHT
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_HEIGHT", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from LOCALE.
        /// </summary>
        public static string VALIDATION_CC_LOCALE
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_LOCALE", resourceCulture);
            }
        }

        /// <summary>
        /// Text only, resolved with the usual culture rules.
        /// </summary>
        public static string VALIDATION_CC_NAME
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_NAME", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from SITE_ID.
        /// </summary>
        public static string VALIDATION_CC_SITE_ID
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_SITE_ID", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from SITE_NAME.
        /// </summary>
        public static string VALIDATION_CC_SITE_NAME
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_SITE_NAME", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from the X key; the VALIDATION_CC_ prefix is part of the literal.
        /// </summary>
        public static string VALIDATION_CC_X_POS
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_X_POS", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from the Y key.
        /// </summary>
        public static string VALIDATION_CC_Y_POS
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_CC_Y_POS", resourceCulture);
            }
        }

        /// <summary>
        /// The only VALIDATION_GC_ key; the prefix differs from the VALIDATION_CC_ keys by one
        /// letter.
        /// </summary>
        public static string VALIDATION_GC_LOGPERIOD
        {
            get
            {
                return ResourceManager.GetString("VALIDATION_GC_LOGPERIOD", resourceCulture);
            }
        }

        /// <summary>
        /// First of the VIDEO_PANEL keys, each a separate entry.
        /// </summary>
        public static string VIDEO_PANEL
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; no drag handling happens here.
        /// </summary>
        public static string VIDEO_PANEL_DRAG
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL_DRAG", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; no frame rate is measured.
        /// </summary>
        public static string VIDEO_PANEL_FRAME_RATE
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL_FRAME_RATE", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from VIDEO_PANEL_START and VIDEO_PANEL_STOP.
        /// </summary>
        public static string VIDEO_PANEL_HIDE
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL_HIDE", resourceCulture);
            }
        }

        /// <summary>
        /// Label text with its own entry.
        /// </summary>
        public static string VIDEO_PANEL_RECORDING
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL_RECORDING", resourceCulture);
            }
        }

        /// <summary>
        /// Paired by name with VIDEO_PANEL_STOP.
        /// </summary>
        public static string VIDEO_PANEL_START
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL_START", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of VIDEO_PANEL_START.
        /// </summary>
        public static string VIDEO_PANEL_STOP
        {
            get
            {
                return ResourceManager.GetString("VIDEO_PANEL_STOP", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from VIDEO_PANEL; the shared word does not link the entries.
        /// </summary>
        public static string VIDEO_UNITS
        {
            get
            {
                return ResourceManager.GetString("VIDEO_UNITS", resourceCulture);
            }
        }

        /// <summary>
        /// Label text resolved like every other key.
        /// </summary>
        public static string WARNING_LEVEL
        {
            get
            {
                return ResourceManager.GetString("WARNING_LEVEL", resourceCulture);
            }
        }

        /// <summary>
        /// Plural word key, separate from WARNING_LEVEL.
        /// </summary>
        public static string WARNINGS
        {
            get
            {
                return ResourceManager.GetString("WARNINGS", resourceCulture);
            }
        }

        /// <summary>
        /// The WIZARD_ error keys use short letter groups that are part of each literal; none is
        /// expanded or derived in this class.
        /// </summary>
        public static string WIZARD_ADL_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_ADL_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Independent entry with its own fallback.
        /// </summary>
        public static string WIZARD_BV_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_BV_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WIZARD_ADL_ERROR.
        /// </summary>
        public static string WIZARD_CDL_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_CDL_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// WIZARD_CHECKING_DEVICES and WIZARD_CHECKING_NETWORK are two entries.
        /// </summary>
        public static string WIZARD_CHECKING_DEVICES
        {
            get
            {
                return ResourceManager.GetString("WIZARD_CHECKING_DEVICES", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; no network check runs.
        /// </summary>
        public static string WIZARD_CHECKING_NETWORK
        {
            get
            {
                return ResourceManager.GetString("WIZARD_CHECKING_NETWORK", resourceCulture);
            }
        }

        /// <summary>
        /// WIZARD_CONFIGURATION and its _COMPLETE variant are separate keys.
        /// </summary>
        public static string WIZARD_CONFIGURATION
        {
            get
            {
                return ResourceManager.GetString("WIZARD_CONFIGURATION", resourceCulture);
            }
        }

        /// <summary>
        /// The longer literal is never satisfied by the shorter WIZARD_CONFIGURATION entry.
        /// </summary>
        public static string WIZARD_CONFIGURATION_COMPLETE
        {
            get
            {
                return ResourceManager.GetString("WIZARD_CONFIGURATION_COMPLETE", resourceCulture);
            }
        }

        /// <summary>
        /// Message text with its own entry.
        /// </summary>
        public static string WIZARD_DEVICE_LOG_FAIL
        {
            get
            {
                return ResourceManager.GetString("WIZARD_DEVICE_LOG_FAIL", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WIZARD_DEVICES_TO_BE_CONFIGURED.
        /// </summary>
        public static string WIZARD_DEVICES_NEED_CONFIGURING
        {
            get
            {
                return ResourceManager.GetString("WIZARD_DEVICES_NEED_CONFIGURING", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of WIZARD_DEVICES_NEED_CONFIGURING.
        /// </summary>
        public static string WIZARD_DEVICES_TO_BE_CONFIGURED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_DEVICES_TO_BE_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        /// Caption text, distinct from RUN_WIZARD_BUTTON.
        /// </summary>
        public static string WIZARD_DIALOG
        {
            get
            {
                return ResourceManager.GetString("WIZARD_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Label text; the getter closes nothing.
        /// </summary>
        public static string WIZARD_EXIT
        {
            get
            {
                return ResourceManager.GetString("WIZARD_EXIT", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; nothing is written to any device.
        /// </summary>
        public static string WIZARD_FLASHING_DEVICE
        {
            get
            {
                return ResourceManager.GetString("WIZARD_FLASHING_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WIZARD_RFT_ERROR and WIZARD_WFT_ERROR.
        /// </summary>
        public static string WIZARD_FT_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_FT_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from HARDWARE_FLAG.
        /// </summary>
        public static string WIZARD_HARDWARE_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_HARDWARE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WIZARD_DEVICES_NEED_CONFIGURING.
        /// </summary>
        public static string WIZARD_IDS_NEED_CONFIGURING
        {
            get
            {
                return ResourceManager.GetString("WIZARD_IDS_NEED_CONFIGURING", resourceCulture);
            }
        }

        /// <summary>
        /// Message text with its own entry.
        /// </summary>
        public static string WIZARD_INVALID_NODE_CONFIGURATION
        {
            get
            {
                return ResourceManager.GetString("WIZARD_INVALID_NODE_CONFIGURATION", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from UPLOAD_PERMANENT_FAILED.
        /// </summary>
        public static string WIZARD_MAKE_PERMANENT_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_MAKE_PERMANENT_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from WIZARD_RESCAN.
        /// </summary>
        public static string WIZARD_MESSAGEBOX_RESCAN_FAILED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_MESSAGEBOX_RESCAN_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from RESTORE_MIXED_NETWORK_ERROR_MSG.
        /// </summary>
        public static string WIZARD_MIXED_TYPE_NETWORK_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_MIXED_TYPE_NETWORK_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Message text resolved like every other key.
        /// </summary>
        public static string WIZARD_MULTIPLE_COUNTER_GROUPS
        {
            get
            {
                return ResourceManager.GetString("WIZARD_MULTIPLE_COUNTER_GROUPS", resourceCulture);
            }
        }

        /// <summary>
        /// WIZARD_NODES_EXPECTED and WIZARD_NODES_FOUND are separate entries; nothing here compares
        /// counts.
        /// </summary>
        public static string WIZARD_NODES_EXPECTED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_NODES_EXPECTED", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of WIZARD_NODES_EXPECTED.
        /// </summary>
        public static string WIZARD_NODES_FOUND
        {
            get
            {
                return ResourceManager.GetString("WIZARD_NODES_FOUND", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from WIZARD_RESCAN.
        /// </summary>
        public static string WIZARD_NODES_RESCAN_CONFIGURE
        {
            get
            {
                return ResourceManager.GetString("WIZARD_NODES_RESCAN_CONFIGURE", resourceCulture);
            }
        }

        /// <summary>
        /// Short literal, never returned in place of WIZARD_NODES_RESCAN_CONFIGURE.
        /// </summary>
        public static string WIZARD_RESCAN
        {
            get
            {
                return ResourceManager.GetString("WIZARD_RESCAN", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from UPLOAD_RESTORE.
        /// </summary>
        public static string WIZARD_RESTORE
        {
            get
            {
                return ResourceManager.GetString("WIZARD_RESTORE", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from WIZARD_FT_ERROR; the extra letter makes another literal.
        /// </summary>
        public static string WIZARD_RFT_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_RFT_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// WIZARD_SAVING, WIZARD_SAVE_FAILED and WIZARD_SAVE_PASSED are three entries.
        /// </summary>
        public static string WIZARD_SAVE_FAILED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_SAVE_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success counterpart of WIZARD_SAVE_FAILED.
        /// </summary>
        public static string WIZARD_SAVE_PASSED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_SAVE_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Progress text with its own entry.
        /// </summary>
        public static string WIZARD_SAVING
        {
            get
            {
                return ResourceManager.GetString("WIZARD_SAVING", resourceCulture);
            }
        }

        /// <summary>
        /// Text only; no scan state is consulted.
        /// </summary>
        public static string WIZARD_SCAN_COMPLETED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_SCAN_COMPLETED", resourceCulture);
            }
        }

        /// <summary>
        /// Single-letter group in the literal, matched exactly like the longer ones.
        /// </summary>
        public static string WIZARD_T_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_T_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from UNITS_MEASUREMENT.
        /// </summary>
        public static string WIZARD_UNIT_MEASUREMENT
        {
            get
            {
                return ResourceManager.GetString("WIZARD_UNIT_MEASUREMENT", resourceCulture);
            }
        }

        /// <summary>
        /// WIZARD_VERIFYING, WIZARD_VERIFY_FAILED and WIZARD_VERIFY_PASSED are separate keys.
        /// </summary>
        public static string WIZARD_VERIFY_FAILED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_VERIFY_FAILED", resourceCulture);
            }
        }

        /// <summary>
        /// Success counterpart of WIZARD_VERIFY_FAILED.
        /// </summary>
        public static string WIZARD_VERIFY_PASSED
        {
            get
            {
                return ResourceManager.GetString("WIZARD_VERIFY_PASSED", resourceCulture);
            }
        }

        /// <summary>
        /// Progress text, independent of both result keys.
        /// </summary>
        public static string WIZARD_VERIFYING
        {
            get
            {
                return ResourceManager.GetString("WIZARD_VERIFYING", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from BUILD_VERSION.
        /// </summary>
        public static string WIZARD_VERSION_NUMBER
        {
            get
            {
                return ResourceManager.GetString("WIZARD_VERSION_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from the other WIZARD_ error keys.
        /// </summary>
        public static string WIZARD_VS_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_VS_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// WIZARD_WFT_ERROR, WIZARD_WFT_WI_ERROR and WIZARD_WI_ERROR are three literals; the
        /// combined key is not built from the other two.
        /// </summary>
        public static string WIZARD_WFT_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_WFT_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; a missing value does not fall back to either shorter key.
        /// </summary>
        public static string WIZARD_WFT_WI_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_WFT_WI_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WIZARD_WFT_WI_ERROR.
        /// </summary>
        public static string WIZARD_WI_ERROR
        {
            get
            {
                return ResourceManager.GetString("WIZARD_WI_ERROR", resourceCulture);
            }
        }

        /// <summary>
        /// Single-letter key matched exactly as written.
        /// </summary>
        public static string X
        {
            get
            {
                return ResourceManager.GetString("X", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from both X and Y; the combined key is not built from them.
        /// </summary>
        public static string X_Y
        {
            get
            {
                return ResourceManager.GetString("X_Y", resourceCulture);
            }
        }

        /// <summary>
        /// Single-letter key with its own entry.
        /// </summary>
        public static string Y
        {
            get
            {
                return ResourceManager.GetString("Y", resourceCulture);
            }
        }

        /// <summary>
        /// ZOOM_BUTTON, ZOOM_DIALOG and ZOOM_TOOLTIP are three independent entries.
        /// </summary>
        public static string ZOOM_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ZOOM_BUTTON", resourceCulture);
            }
        }

        /// <summary>
        /// Caption text, separate from ZOOM_BUTTON.
        /// </summary>
        public static string ZOOM_DIALOG
        {
            get
            {
                return ResourceManager.GetString("ZOOM_DIALOG", resourceCulture);
            }
        }

        /// <summary>
        /// Last property: resolved like every key above through ResourceManager and
        /// resourceCulture, returning null if absent from every culture searched.
        /// </summary>
        public static string ZOOM_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("ZOOM_TOOLTIP", resourceCulture);
            }
        }
    }
}
