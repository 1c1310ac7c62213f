/*
 * Averages the left and right X and Y readings into X and Y and shows them with two decimals.
 * Accept passes control to AcceptClick subscribers, who can read X and Y. Cancel hides the panel
 * and clears the four inputs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class CentricRelationUserControl
    {
        public event RoutedEventHandler AcceptClick;

        /// <summary>
        /// Holds the last computed average; it is only set in CentricRelation_TextChanged.
        /// </summary>
        public double X { get; private set; }

        public double Y { get; private set; }

        public CentricRelationUserControl()
        {
            InitializeComponent();
        }

        public void Restart()
        {
            Visibility = Visibility.Hidden;
            CentricRelationXLeft.Text = "";
            CentricRelationYLeft.Text = "";
            CentricRelationXRight.Text = "";
            CentricRelationYRight.Text = "";
        }

        private void CentricRelationCancel_Click(object sender, RoutedEventArgs e)
        {
            Restart();
        }

        private void CentricRelationAccept_Click(object sender, RoutedEventArgs e)
        {
            AcceptClick(this, e);
        }

        /// <summary>
        /// Runs on every input change. A missing value counts as 0; for example, X left 2 with X
        /// right empty gives X = 1.00.
        /// </summary>
        private void CentricRelation_TextChanged(object sender, System.EventArgs e)
        {
            var xLeft = CentricRelationXLeft.DoubleValue ?? 0;
            var yLeft = CentricRelationYLeft.DoubleValue ?? 0;
            var xRigth = CentricRelationXRight.DoubleValue ?? 0;
            var yRigth = CentricRelationYRight.DoubleValue ?? 0;
            X = (xLeft + xRigth)/2;
            Y = (yLeft + yRigth)/2;
            CentricRelationXTotal.Text = X.ToString("0.00");
            CentricRelationYTotal.Text = Y.ToString("0.00");
        }
    }
}
