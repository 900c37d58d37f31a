/*
 * Result codes and the relay role values used by the model's validation and relay methods. Each
 * validator returns the first failing case it finds, and DETECT_FLAGS gives the byte stored in
 * each unit's DetectFlag entry, which the relay checks read and SetRelayMasterHelper writes.
 */
using DorlaTia.BlackfinCore;
using Helpers;


namespace PeopleCounterModel
{
    public partial class PeopleCounterModelMain
    {
        #region enums

        public enum HEIGHT_VALIDATION_RESULT
        {
            PASS,
            WARNING,
            FAIL,
            FAIL_LENS_MISSING
        }

        public enum MODEL_UPDATE_TYPE
        {
            GENERAL,
            VBF_GROUP_ASSIGNMENT_MADE,
            VBF_GROUP_ASSIGNMENT_REMOVED
        }

        /// <summary>
        /// CheckRelayRulesHelper returns these in a set order: any AUTO unit wins over too many
        /// masters, which wins over no master.
        /// </summary>
        public enum RELAY_CHECK_RESULT
        {
            PASS,
            FAIL_TOO_MANY_MASTERS,
            FAIL_NO_MASTER,
            FAIL_AUTO_UNITS
        }

        /// <summary>
        /// A unit's relay role as stored in its DetectFlag flash entry.
        /// </summary>
        public enum DETECT_FLAGS : byte
        {
            AUTO = 0,
            MASTER = 1,
            SLAVE = 2
        }

        public enum SET_RELAY_MASTER_RESULT
        {
            PASS,
            FAIL_TOO_MANY_MASTERS
        }

        public enum VALIDATION_RESULT
        {
            PASS,
            FAIL_UNIQUE,
            FAIL_UNCONFIGURED,
            FAIL_MINOVERLAP,
            FAIL_POSITION
        }

        #endregion
    }
}
