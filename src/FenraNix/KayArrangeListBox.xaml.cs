/*
 * A list box whose items the user can move up or down and delete with the buttons beside it. Items
 * show their Image and Name. Adding or deleting an item raises ListBoxCollectionChanged, moving one
 * raises ListBoxReordered, both with the items in their new order; a change of selection raises
 * ListBoxSelectionChanged. ClearItems raises nothing, so a caller can refill the list silently.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class KayArrangeListBox : UserControl
    {
        public delegate void ListBoxItemsHandler(object sender, ItemCollection listBoxItems);
        public delegate void ListBoxSelectionHandler(object sender);

        public event ListBoxItemsHandler ListBoxCollectionChanged;
        public event ListBoxItemsHandler ListBoxReordered;
        public event ListBoxSelectionHandler ListBoxSelectionChanged;

        /// <summary>
        /// True while an item is moved, so the brief loss of selection is not reported.
        /// </summary>
        private bool _moving;

        public KayArrangeListBox()
        {
            InitializeComponent();
        }

        public ItemCollection GetListBoxItems
        {
            get { return listBox.Items; }
        }

        public object SelectedItem
        {
            get { return listBox.SelectedItem; }
            set { listBox.SelectedItem = value; }
        }

        public int SelectedIndex
        {
            get { return listBox.SelectedIndex; }
            set { listBox.SelectedIndex = value; }
        }

        public void AddItem(object item)
        {
            listBox.Items.Add(item);
            if (ListBoxCollectionChanged != null)
                ListBoxCollectionChanged(this, listBox.Items);
        }

        public void ClearItems()
        {
            listBox.Items.Clear();
        }

        private void Move(int offset)
        {
            int index = listBox.SelectedIndex;
            int newIndex = index + offset;
            if (index < 0 || newIndex < 0 || newIndex >= listBox.Items.Count)
                return;

            object item = listBox.Items[index];
            _moving = true;
            listBox.Items.RemoveAt(index);
            listBox.Items.Insert(newIndex, item);
            listBox.SelectedItem = item;
            _moving = false;

            if (ListBoxReordered != null)
                ListBoxReordered(this, listBox.Items);
        }

        private void ButtomUp_Click(object sender, RoutedEventArgs e)
        {
            Move(-1);
        }

        private void ButtomDown_Click(object sender, RoutedEventArgs e)
        {
            Move(1);
        }

        private void ButtomDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listBox.SelectedItem == null)
                return;

            listBox.Items.Remove(listBox.SelectedItem);
            if (ListBoxCollectionChanged != null)
                ListBoxCollectionChanged(this, listBox.Items);
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_moving && ListBoxSelectionChanged != null)
                ListBoxSelectionChanged(this);
        }
    }
}
