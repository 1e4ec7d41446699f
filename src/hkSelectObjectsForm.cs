/*
 * Builds a fixed-size modal dialog in code: a list box of items shown by Name, plus OK and Cancel
 * buttons. The caller fills the list through AppendList and sets OldSelectionTargets before
 * showing the form. OnLoad then preselects the list entries that are the owners of those targets.
 * Accept rebuilds NewSelectionTargets from the selected entries and sets DialogResult to OK, which
 * closes the modal form. Cancel closes it without touching NewSelectionTargets.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A modal list of file items to choose from. OldSelectionTargets are chosen when it opens; on
    /// OK NewSelectionTargets holds a reference to each chosen item.
    /// </summary>
    public class hkSelectObjectsForm : Form {
        #region Regular code

        public ListBox TargetList;
        public List<hkIRefBase> OldSelectionTargets = new List<hkIRefBase>();
        public List<hkIRefBase> NewSelectionTargets = new List<hkIRefBase>();

        /// <summary>
        /// multiSelect allows several choices; acceptOnDoubleClick lets a double click choose and
        /// close. The class and file name what the list is for; the caller fills it with AppendList.
        /// </summary>
        public hkSelectObjectsForm( String title, Boolean allowCreate, Boolean multiSelect, Boolean acceptOnDoubleClick, hkClassEnum listedClass, hkRefFile refFile ) {
            Text = title;
            ClientSize = new Size( 260, 300 );
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            TargetList = new ListBox();
            TargetList.Name = "TargetList";
            // Each entry is displayed through its Name property, so list items need a readable
            // Name.
            TargetList.DisplayMember = "Name";
            // MultiExtended lets Shift and Ctrl extend the selection; One allows only a single
            // entry.
            TargetList.SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            TargetList.SetBounds( 10, 10, 240, 245 );
            // A double click on a list with no selected entry does nothing.
            if ( acceptOnDoubleClick )
            { TargetList.DoubleClick += delegate { if ( TargetList.SelectedItem != null ) { Accept(); } }; }

            Button ok = new Button();
            ok.Text = "OK";
            ok.Name = "okButton";
            ok.SetBounds( 94, 265, 75, 25 );
            ok.Click += delegate { Accept(); };

            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.Name = "cancelButton";
            // Giving the button a DialogResult makes a click close the modal form with Cancel and
            // no extra handler.
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds( 175, 265, 75, 25 );

            Controls.Add( TargetList );
            Controls.Add( ok );
            Controls.Add( cancel );
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Entries are appended in the given order after whatever the list already holds; nothing
        /// is sorted or checked for duplicates.
        /// </summary>
        public static void AppendList( ListBox list, List<hkIRefFileItem> items ) {
            foreach ( hkIRefFileItem item in items )
            { list.Items.Add( item ); }
        }

        protected override void OnLoad( EventArgs e ) {
            base.OnLoad( e );
            foreach ( hkIRefBase old in OldSelectionTargets )
            {
                // Matching is on the node that owns the reference side, compared with the listed
                // items; an owner not in the list is skipped.
                int index = TargetList.Items.IndexOf( old.OwnerObj );
                if ( index >= 0 )
                { TargetList.SetSelected( index, true ); }
            }
        }

        private void Accept() {
            // Cleared so the list holds only the choice made at this accept.
            NewSelectionTargets.Clear();
            foreach ( Object item in TargetList.SelectedItems )
            { NewSelectionTargets.Add( ( (hkBaseNode)item ).RefEntryPoint ); }
            // Setting DialogResult on a modal form closes it, and the caller sees OK.
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
