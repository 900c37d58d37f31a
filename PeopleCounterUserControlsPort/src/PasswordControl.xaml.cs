/*
 * Keeps a password box and a confirmation box in step with the IPPassword dependency property. A
 * value set on IPPassword is pushed into both boxes during coercion and again in the change
 * callback. User input goes through ValidatePassword. There the sender must be 1 to 10 ASCII
 * letters or digits and both boxes must match, and only then are both backgrounds white,
 * IPPassword updated and PasswordValid set true. ChangePassword is a separate commit that checks
 * only that the boxes match.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeopleCounterUserControlsPort
{
	public partial class PasswordControl : UserControl
	{
		//IP Password Dependency Property
		public static readonly DependencyProperty IPPasswordProperty =
			DependencyProperty.Register("IPPassword", typeof(string), typeof(PasswordControl), new PropertyMetadata(
				"", new PropertyChangedCallback(OnIPPasswordChanged), new CoerceValueCallback(CoerceCallback)));

        public string IPPassword
        {
            get
            {
                return (string)GetValue(IPPasswordProperty);
            }
            set
            {
                SetValue(IPPasswordProperty, value);
            }
        }

        /// <summary>
        /// Registered with null metadata, so it reads false until ValidatePassword first sets it.
        /// </summary>
        public static readonly DependencyProperty PasswordValidDP =
            DependencyProperty.Register("PasswordValid", typeof(bool), typeof(PasswordControl), null);

        public bool PasswordValid
        {
            get
            {
                return (bool)GetValue(PasswordValidDP);
            }
            set
            {
                SetValue(PasswordValidDP, value);
            }
        }

        /// <summary>
        /// Also pushes the value into the boxes during coercion. SetupControl skips boxes that
        /// already hold the value, so running it again from OnIPPasswordChanged is harmless.
        /// </summary>
        private static object CoerceCallback(DependencyObject d, object baseValue)
        {
            PasswordControl control = d as PasswordControl;
            if (control != null)
            {
                // A null value skips the push during coercion. The change callback still passes it
                // to SetupControl.
                if (baseValue != null)
                {
                    control.SetupControl((string)baseValue);
                }
            }
            return baseValue;
        }

		private static void OnIPPasswordChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			PasswordControl control = d as PasswordControl;
			if ( control != null )
			{
				control.SetupControl( (string)e.NewValue );			
			}
		}

		private void SetupControl( string password )
		{
            // Each box is assigned only when its content differs, so an equal value causes no
            // write to that box.
            if (password != txtPassword.Password)
            {
                txtPassword.Password = password;
            }
            if (password != txtPasswordConfirm.Password)
            {
                txtPasswordConfirm.Password = password;
            }
		}

        public PasswordControl() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tries to change the passwords. Will return false if new Password doesn't match confirm password field.
        /// This is not if the password is valid or not. Doesn't do any validation
        /// </summary>
        /// <returns>
        /// If passwords are changed
        /// </returns>
        public bool ChangePassword()
        {
            // Only equality is checked. Two empty boxes, or a pair that fails the format rule in
            // ValidatePassword, still commit to IPPassword and return true.
            if (txtPassword.Password == txtPasswordConfirm.Password)
            {
                IPPassword = txtPassword.Password;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs in two passes. The first colours the sender by the format rule. The second colours
        /// both boxes by format and match together. For example, "abc" in both boxes ends white
        /// with IPPassword "abc" and PasswordValid true. "abc!" turns the sender red and leaves
        /// PasswordValid false.
        /// </summary>
        private void ValidatePassword(object sender, System.Windows.RoutedEventArgs e)
        {
            string password = (sender as PasswordBox).Password;

            bool passwordOK = false;
            //Check only alphanum
            if (Regex.IsMatch(password, "^([a-zA-Z0-9]{1,10}?)$"))
            {
                (sender as PasswordBox).Background = new SolidColorBrush(Colors.White);
                // The anchors make the lazy quantifier irrelevant: the whole string must be 1 to
                // 10 characters from a-z, A-Z or 0-9, and an empty string fails.
                passwordOK = true;
            }
            else
            {
                (sender as PasswordBox).Background = new SolidColorBrush(Colors.Red);
                PasswordValid = false;
                passwordOK = false;
            }

            // passwordOK describes only the sender's text, and the other box's format is not
            // rechecked here. This pass overwrites the sender colour set above.
            if (txtPassword.Password == txtPasswordConfirm.Password && passwordOK)
            {
                txtPassword.Background = new SolidColorBrush(Colors.White);
                txtPasswordConfirm.Background = new SolidColorBrush(Colors.White);
                // Setting IPPassword runs the coerce and change callbacks, which find both boxes
                // already equal and so write nothing back.
                IPPassword = txtPassword.Password;
                PasswordValid = true;
            }
            else
            {
                txtPassword.Background = new SolidColorBrush(Colors.Red);
                txtPasswordConfirm.Background = new SolidColorBrush(Colors.Red);
                PasswordValid = false;
            }
        }
    }
}
