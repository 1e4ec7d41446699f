/*
 * Broadcasts a message and three arguments to every registered callback in registration order and
 * returns the first answer that is not null, while still calling all later receivers.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;

    /// <summary>Hands a message to every receiver; the first answer that is not null is returned.</summary>
    public static class hkMessagePump {
        public delegate Object Callback( Object sender, String message, Object parm1, Object parm2, Object parm3 );

        private static readonly List<Callback> s_receivers = new List<Callback>();

        public static void AddReceiver( Callback receiver ) { s_receivers.Add( receiver ); }

        public static Object Send( Object sender, String message, Object parm1, Object parm2, Object parm3 ) {
            Object answer = null;
            // The loop runs over a copy, so a receiver that calls AddReceiver during Send does not
            // break the loop; a receiver added that way runs only from the next Send.
            foreach ( Callback receiver in s_receivers.ToArray() )
            {
                Object result = receiver( sender, message, parm1, parm2, parm3 );
                if ( answer == null )
                { answer = result; }
            }
            return answer;
        }
    }
}
