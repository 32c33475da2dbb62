/*
 * Wraps one graph error kind and turns it into a localized message taken from the project's
 * resources. Three shared static instances cover the open, short and fusion kinds, so callers can
 * use them instead of building their own.
 */
using SolmeLin.Core.Models;
using SolmeLin.Properties;

namespace SolmeLin.Core.Generate
{
    public class FBDLogicalGraphError
    {
        private Enum_FBDLogicalGraphError e;

        public FBDLogicalGraphError(Enum_FBDLogicalGraphError _e)
        {
            e = _e;
        }

        public Enum_FBDLogicalGraphError E
        {
            get
            {
                return e;
            }
        }

        public string Message
        {
            get
            {
                // Any kind other than these three gives an empty message instead of throwing.
                switch (e)
                {
                    case Enum_FBDLogicalGraphError.GraphOpen:
                        return Resources.HereOpenError;
                    case Enum_FBDLogicalGraphError.GraphShort:
                        return Resources.HereShortError;
                    case Enum_FBDLogicalGraphError.GraphFusion:
                        return Resources.HereFusionError;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Equality is not overridden, so a reference comparison against these fields only matches
        /// when this shared instance itself was assigned.
        /// </summary>
        public static readonly FBDLogicalGraphError Open = new FBDLogicalGraphError(Enum_FBDLogicalGraphError.GraphOpen);
        public static readonly FBDLogicalGraphError Short = new FBDLogicalGraphError(Enum_FBDLogicalGraphError.GraphShort);
        public static readonly FBDLogicalGraphError Fusion = new FBDLogicalGraphError(Enum_FBDLogicalGraphError.GraphFusion);
    }
}
