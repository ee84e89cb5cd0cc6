/*
 * Prompts for an admin password and leaves it in the public Password field for the caller to read
 * after the form closes. Password stays null until a button is clicked. Apply copies the typed
 * text and closes the form, and cancel sets it to an empty string.
 */
using System;
using System.Windows.Forms;
namespace App
{
    public class PasswordForm : Form
    {
        private Label titleLabel;
        private TextBox passwordTextBox;
        private Button applyButton;
        private Button cancelButton;
        private System.ComponentModel.Container components = null;
        public string Password = null;
        
        public PasswordForm()
        {
            InitializeComponent();
        }
        
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
                if ( components != null )
                    components.Dispose();
            base.Dispose( disposing );
        }
        
        private void InitializeComponent()
        {
            titleLabel = new Label();
            passwordTextBox = new TextBox();
            applyButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            this.titleLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif" , 9.75f , System.Drawing.FontStyle.Bold , System.Drawing.GraphicsUnit.Point , 238 );
            this.titleLabel.Location = new System.Drawing.Point( 40 , 16 );
            this.titleLabel.Name = "label1";
            this.titleLabel.Size = new System.Drawing.Size( 216 , 32 );
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Admin password";
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.passwordTextBox.Font = new System.Drawing.Font( "Microsoft Sans Serif" , 9.75f , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , 238 );
            this.passwordTextBox.Location = new System.Drawing.Point( 40 , 56 );
            this.passwordTextBox.MaxLength = 36;
            this.passwordTextBox.Name = "textBox_Password";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size( 208 , 22 );
            this.passwordTextBox.TabIndex = 1;
            this.passwordTextBox.Text = "";
            this.passwordTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.OnPasswordValidating );
            this.applyButton.Location = new System.Drawing.Point( 152 , 104 );
            this.applyButton.Name = "button_Zatwierdz";
            this.applyButton.Size = new System.Drawing.Size( 64 , 24 );
            this.applyButton.TabIndex = 2;
            this.applyButton.Text = "Apply";
            this.applyButton.Click += new System.EventHandler( this.OnApplyClick );
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point( 72 , 104 );
            this.cancelButton.Name = "button_Anuluj";
            this.cancelButton.Size = new System.Drawing.Size( 64 , 24 );
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler( this.OnCancelClick );
            this.AutoScaleBaseSize = new System.Drawing.Size( 5 , 13 );
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size( 292 , 144 );
            this.Controls.Add( cancelButton );
            this.Controls.Add( applyButton );
            this.Controls.Add( passwordTextBox );
            this.Controls.Add( titleLabel );
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "Form_Password";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new System.EventHandler( this.OnFormLoad );
            this.ResumeLayout( false );
        }
        
        private void OnFormLoad( object sender, EventArgs e )
        {
        }
        
        private void OnCancelClick( object sender, EventArgs e )
        {
            // Also runs when Escape is pressed, because this button is the form's CancelButton.
            Password = "";
        }
        
        private void OnApplyClick( object sender, EventArgs e )
        {
            Password = passwordTextBox.Text;
            this.Close();
        }
        
        private void OnPasswordValidating( object sender , System.ComponentModel.CancelEventArgs e )
        {
        }
    }
}
