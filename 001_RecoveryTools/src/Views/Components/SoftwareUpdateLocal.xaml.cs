/*
 * Code-behind that only loads its XAML layout through InitializeComponent, with no state or event
 * handlers of its own.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;

namespace RecoveryTools.Views.Components
{
    /// <summary>
    /// Interaction logic for SoftwareUpdateLocal.xaml
    /// </summary>
    public partial class SoftwareUpdateLocal : UserControl
    {
        public SoftwareUpdateLocal()
        {
            InitializeComponent();

        }
    }
}
