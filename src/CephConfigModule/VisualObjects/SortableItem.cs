/*
 * Lets the user reorder the rows of a StackPanel by dragging. Once loaded, each row adds an arrow
 * handle in a new first column and a dashed outline; dragging the handle vertically moves the row
 * to the index of the sibling under the mouse. The panel is reordered live during the drag, and
 * only on release is OrderChanged raised with the final index, and only for rows that are
 * ElementReportSortableItem. The mouse is captured on press, so moves and the release still reach
 * the handle when the pointer leaves it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public class SortableItem : Grid
    {
        public event OrderChangedHandler OrderChanged;
        private Boolean _isOrdenar;
        private Int32 _newPosOrden;

        /// <summary>
        /// Column 0 is reserved here for the handle; its real width is set once the item has
        /// loaded.
        /// </summary>
        public SortableItem()
        {
            Loaded += SortableItem_Loaded;
            ColumnDefinitions.Insert(0, new ColumnDefinition() { Width = new GridLength(33) });
        }

        private StackPanel _parent;
        /// <summary>
        /// Throws unless the direct parent is a StackPanel, since reordering works by removing this
        /// item from the parent's children and inserting it again.
        /// </summary>
        private void SortableItem_Loaded(object sender, RoutedEventArgs e)
        {
            _parent = Parent as StackPanel;

            if (_parent == null)
            {
                throw new Exception("Este elemento debe estar contenido en un StackPanel");
            }

            if (_rectangle != null)
            {
                return;
            }

            ShortableHolder shortableHolder = new ShortableHolder();
            Children.Insert(0, shortableHolder);

            shortableHolder.PreviewMouseLeftButtonDown += SortableItem_PreviewMouseLeftButtonDown;
            shortableHolder.PreviewMouseLeftButtonUp += SortableItem_PreviewMouseLeftButtonUp;

            shortableHolder.MouseMove += SortableItem_MouseMove;
            shortableHolder.MouseLeftButtonUp += holder_MouseLeftButtonUp;

            shortableHolder.Background = Background;
            shortableHolder.HorizontalAlignment = HorizontalAlignment.Left;

            // Atualiza tamanho
            ColumnDefinitions[0].Width = new GridLength(Double.IsNaN(Height) ? ActualHeight : Height);

            // A hidden outline spanning every column, added last so it draws over the content; it
            // is shown while the row is being moved and hidden again on release.
            _rectangle = new Rectangle()
            {
                Stroke = Brushes.Gray,
                StrokeDashArray = new DoubleCollection(new[] { 1.0, 0.0, 1.0 }),
                RadiusX = 1,
                RadiusY = 1,
                StrokeThickness = 1,
                Visibility = Visibility.Hidden,
                Cursor = Cursors.Hand,
            };

            Grid.SetColumnSpan(_rectangle, ColumnDefinitions.Count);

            Children.Add(_rectangle);
        }

        /// <summary>
        /// Runs after the Preview release handler has hidden the outline; it reports the order only
        /// if a move happened since the last press, then releases the capture taken on press.
        /// </summary>
        private void holder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isOrdenar)
            {
                if (this is ElementReportSortableItem)
                {
                    OnOrderChanged(this as ElementReportSortableItem, _newPosOrden);
                }
                
            }
            Mouse.Capture(null);
        }

        private Rectangle _rectangle;
        private Point startPoint;

        /// <summary>
        /// Resets the reorder state for each new press and records the start point in window
        /// coordinates, which MouseMove compares against.
        /// </summary>
        void SortableItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isOrdenar = false;
            _newPosOrden = 0;
            startPoint = e.GetPosition(null);
            Mouse.Capture((UIElement)sender);
        }
        
        void SortableItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _rectangle.Visibility = Visibility.Hidden;
        }
        #region SortableItem_MouseMove

        void SortableItem_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Boolean isDragging = false;
                int toIndex = -1;

                if (diff.Y != 0)
                {
                    var counter = 0;
                    // Each sibling is tested against the mouse position in its own coordinates,
                    // and if several contain it the last one wins. Example: with rows [A, B, C]
                    // and A dragged over C, counter is 2, removing A gives [B, C], and inserting
                    // at 2 gives [B, C, A].
                    for (int i = 0; i < _parent.Children.Count; i++)
                    {
                        UIElement elementPanel = _parent.Children[i];
                        SortableItem el = (SortableItem)elementPanel;
                        Point encontrado = Mouse.GetPosition(elementPanel);
                        if (elementPanel == this)
                        {
                            toIndex = i;
                        }
                        else if (encontrado.X > 0 && encontrado.Y > 0 && encontrado.X < el.ActualWidth && encontrado.Y < el.ActualHeight)
                        {
                            counter = i;
                            isDragging = true;
                            _isOrdenar = true;
                            _newPosOrden = counter;
                        }
                    }
                    
                    if (isDragging)
                    {
                        _rectangle.Visibility = Visibility.Visible;
                        _parent.Children.Remove(this);
                        _parent.Children.Insert(counter, this);

                        this.BringIntoView();
                    }

                    // Moving the start point makes the next check compare only against this move,
                    // so a move with no vertical change does nothing.
                    startPoint = mousePos;
                }
            }
        }
        #endregion

        public void OnOrderChanged(ElementReportSortableItem sender, Int32 newOrder)
        {
            OrderChangedHandler handler = OrderChanged;
            if (handler != null) handler(sender, newOrder);
        }
    }
}
