/*
 * Finds test methods by reflection over the assembly, runs them one at a time, and prints PASS or
 * FAIL for each and then a total. After each test it checks that no undo group was left open, and
 * hkTestBed.Close runs after every test whether it passed or not. An Assert failure throws
 * hkAssertException, which is reported by its message alone; any other exception is printed in
 * full. The exit code is 1 when any test failed.
 */
namespace LanroRen.Tests {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>Marks a test whose name does not start with "Test".</summary>
    [AttributeUsage( AttributeTargets.Method )]
    public class hkTestAttribute : Attribute {
    }

    /// <summary>Runs every public static void Test* (or [hkTest]) method; exit code 1 on any failure.</summary>
    public static class TestRunner {
        #region Regular code

        /// <summary>
        /// Windows Forms controls and dialogs need a single-threaded apartment on the thread that
        /// runs the tests.
        /// </summary>
        [STAThread]
        public static int Main( String[] args ) {
            int passed = 0, failed = 0;
            // Types are sorted by name. Main itself does not qualify because it returns int and
            // takes a parameter, and the private helpers in the test classes fail the Public flag.
            IEnumerable<MethodInfo> tests = typeof( TestRunner ).Assembly.GetTypes().OrderBy( t => t.Name )
                .SelectMany( t => t.GetMethods( BindingFlags.Public | BindingFlags.Static ) )
                .Where( m => m.ReturnType == typeof( void ) && m.GetParameters().Length == 0 &&
                    ( m.Name.StartsWith( "Test" ) || m.IsDefined( typeof( hkTestAttribute ), false ) ) );
            foreach ( MethodInfo test in tests )
            {
                String name = test.DeclaringType.Name + "." + test.Name;
                // An optional first argument keeps only tests whose "Type.Method" name contains
                // it, e.g. "Spinner" matches
                // hkControlsTests.TestSpinnerIgnoresNonNumericAndClamps.
                if ( args.Length > 0 && !name.Contains( args[0] ) ) { continue; }
                try
                {
                    test.Invoke( null, null );
                    // This check sits inside the try, so a test that leaves an undo group open is
                    // counted as failed.
                    Assert.True( !hkUndoSystem.IsGroupOpen, "an undo group was left open" );
                    Console.WriteLine( "PASS " + name );
                    passed++;
                }
                catch ( Exception e )
                {
                    // Invoke wraps whatever the test threw in a TargetInvocationException, so the
                    // inner exception is the one reported.
                    Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    Console.WriteLine( "FAIL " + name + ": " + ( inner is hkAssertException ? inner.Message : inner.ToString() ) );
                    failed++;
                }
                finally { hkTestBed.Close(); }
            }
            Console.WriteLine( passed + " passed, " + failed + " failed" );
            return failed > 0 ? 1 : 0;
        }
        #endregion
    }

    public class hkAssertException : Exception {
        public hkAssertException( String message ) : base( message ) { }
    }

    public static class Assert {
        public static void True( Boolean condition, String what ) {
            if ( !condition ) { throw new hkAssertException( what ); }
        }

        /// <summary>
        /// Object.Equals on boxed values also compares their types, so Equal( 0, 0f ) fails;
        /// expected and actual must be given as the same type.
        /// </summary>
        public static void Equal( Object expected, Object actual, String what ) {
            if ( !Object.Equals( expected, actual ) )
            { throw new hkAssertException( what + ": expected <" + expected + ">, got <" + actual + ">" ); }
        }

        /// <summary>
        /// A difference exactly equal to the tolerance still passes; only a larger gap fails.
        /// </summary>
        public static void Near( double expected, double actual, double tolerance, String what ) {
            if ( Math.Abs( expected - actual ) > tolerance )
            { throw new hkAssertException( what + ": expected <" + expected + ">, got <" + actual + ">" ); }
        }
    }
}
