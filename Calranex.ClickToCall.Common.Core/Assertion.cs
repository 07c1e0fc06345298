/*
 * Provides a check that throws an Assertion whose message starts with "assertion failed: "
 * whenever the condition is false. The message constructor is private, so Check is the only way to
 * raise one with text.
 */
using System;
using System.Runtime.Serialization;

namespace Calranex.ClickToCall.Common.Core {

    [ Serializable ]
    public class Assertion : Exception {

        const string FAILED = "assertion failed: ";

        public Assertion( SerializationInfo info, StreamingContext context )
            : base( info, context ) {}

        private Assertion( string msg )
            : base( msg )
        {}

        public static void Check( bool cond, string condStr ) {
            if ( !cond )
                throw new Assertion( FAILED + condStr );
        }

        /// <summary>
        /// string.Format runs only when the condition fails, so passing checks cost no formatting.
        /// </summary>
        public static void Check( bool cond, string fmtStr, params object [] args ) {
            if ( !cond )
                throw new Assertion( FAILED + string.Format( fmtStr, args ) );
        }
    }
}
