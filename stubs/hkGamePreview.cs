/*
 * Stand-in for the game preview of the larger program, which cannot be had here. It answers the
 * editor's cache requests from a recorded data file (stubs/CacheRecording.txt) and plays the
 * sequence back by sending the playback time. It renders nothing.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    public class hkGamePreview {
        #region Regular code

        /// <summary>Recorded samples: variable name to (time, value) pairs.</summary>
        private readonly Dictionary<String, List<float[]>> m_samples = new Dictionary<String, List<float[]>>();
        /// <summary>Recorded events: name and time, in file order.</summary>
        private readonly List<KeyValuePair<String, float>> m_events = new List<KeyValuePair<String, float>>();
        private readonly hkSequence m_played;
        private readonly Timer m_timer = new Timer();
        private float m_elapsed;

        /// <summary>
        /// Reads the recording: "variable Name t v t v ..." and "event Name t" lines.
        /// </summary>
        public hkGamePreview( String recordingPath, hkSequence played ) {
            m_played = played;
            foreach ( String line in File.ReadAllLines( recordingPath ) )
            {
                String[] words = line.Split( new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
                if ( words.Length < 3 ) { continue; }
                if ( words[0] == "event" )
                { m_events.Add( new KeyValuePair<String, float>( words[1], Parse( words[2] ) ) ); }
                else if ( words[0] == "variable" )
                {
                    List<float[]> samples = new List<float[]>();
                    for ( int i = 2 ; i + 1 < words.Length ; i += 2 )
                    { samples.Add( new float[] { Parse( words[i] ), Parse( words[i + 1] ) } ); }
                    m_samples[words[1]] = samples;
                }
            }
            hkMessagePump.AddReceiver( new hkMessagePump.Callback( OnMessage ) );
        }

        private static float Parse( String text ) { return float.Parse( text, CultureInfo.InvariantCulture ); }

        /// <summary>Sends the playback time at the configured samples per second, looping over the sequence.</summary>
        public void Start() {
            Object rate = hkDataStore.Config.GetValue( "Playback.SamplesPerSecond" );
            int samplesPerSecond = rate is int ? (int)rate : 30;
            m_timer.Interval = Math.Max( 1, 1000 / samplesPerSecond );
            m_timer.Tick += delegate {
                m_elapsed += 1f / samplesPerSecond;
                if ( m_elapsed > Length() ) { m_elapsed = 0; }
                hkMessagePump.Send( this, "PlaybackControlElapsedTimeChange", m_elapsed, null, null );
            };
            m_timer.Start();
        }

        /// <summary>The latest trigger or curve point time of the played sequence, at least one second.</summary>
        private float Length() {
            float length = 1f;
            for ( int i = 0 ; i < m_played.EventTriggers.RefCount ; i++ )
            {
                hkEventTrigger trigger = m_played.EventTriggers.QuickDeref( i );
                if ( trigger != null ) { length = Math.Max( length, trigger.Time ); }
            }
            for ( int i = 0 ; i < m_played.FloatCurves.RefCount ; i++ )
            {
                hkFloatCurve curve = m_played.FloatCurves.QuickDeref( i );
                for ( int j = 0 ; curve != null && j < curve.CurvePoints.RefCount ; j++ )
                {
                    hkFloatCurvePoint point = curve.CurvePoints.QuickDeref( j );
                    if ( point != null ) { length = Math.Max( length, point.Time ); }
                }
            }
            return length;
        }

        private Object OnMessage( Object sender, String message, Object parm1, Object parm2, Object parm3 ) {
            hkSequence seq = parm1 as hkSequence;
            if ( message == "CacheVariablesRequest" && seq != null )
            {
                foreach ( String name in (List<String>)parm2 )
                {
                    if ( m_samples.ContainsKey( name ) )
                    { LoadCurve( seq, name, m_samples[name] ); }
                }
            }
            else if ( message == "CacheEventsRequest" && seq != null )
            {
                hkRefFile file = seq.ParentFile.QuickDeref( 0 );
                foreach ( KeyValuePair<String, float> recorded in m_events )
                {
                    List<hkIRefFileItem> events = file.EnumItems( typeof( hkEvent ), recorded.Key, 1, 1 );
                    if ( events.Count == 0 ) { continue; }
                    hkEventTrigger trigger = (hkEventTrigger)hkDataStore.CreateObject( typeof( hkEventTrigger ), null, 50 );
                    trigger.Time = recorded.Value;
                    trigger.Event.AddRef( ( (hkEvent)events[0] ).ParentNodes );
                    seq.EventTriggers.AddRef( trigger.ParentNodes );
                }
            }
            return null;
        }

        /// <summary>Gives the sequence a curve of the samples, replacing the points of an existing curve of that variable.</summary>
        private void LoadCurve( hkSequence seq, String name, List<float[]> samples ) {
            hkFloatCurve curve = null;
            for ( int i = 0 ; i < seq.FloatCurves.RefCount && curve == null ; i++ )
            {
                hkFloatCurve c = seq.FloatCurves.QuickDeref( i );
                if ( c != null && c.Variable.RefCount > 0 && c.Variable.RefName( 0 ) == name ) { curve = c; }
            }
            if ( curve == null )
            {
                List<hkIRefFileItem> variables = seq.ParentFile.QuickDeref( 0 ).EnumItems( typeof( hkFloatVariable ), name, 1, 1 );
                if ( variables.Count == 0 ) { return; }
                curve = (hkFloatCurve)hkDataStore.CreateObject( typeof( hkFloatCurve ), null, 50 );
                curve.Variable.AddRef( ( (hkFloatVariable)variables[0] ).ParentNodes );
                seq.FloatCurves.AddRef( curve.ParentNodes );
            }
            while ( curve.CurvePoints.RefCount > 0 )
            { hkDataStore.DeleteObject( curve.CurvePoints.Deref( curve.CurvePoints.RefCount - 1 ) ); }
            foreach ( float[] sample in samples )
            {
                hkFloatCurvePoint point = (hkFloatCurvePoint)hkDataStore.CreateObject( typeof( hkFloatCurvePoint ), null, 50 );
                point.Time = sample[0];
                point.Value = sample[1];
                curve.CurvePoints.AddRef( point.ParentNodes );
            }
        }
        #endregion
    }
}
