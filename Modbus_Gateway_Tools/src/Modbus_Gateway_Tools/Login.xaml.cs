/*
 * Window whose left-button handler moves it with the mouse through DragMove.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Modbus_Gateway_Tools
{
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
        }

        private void Login_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
