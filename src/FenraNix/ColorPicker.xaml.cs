/*
 * Drives an HSV colour picker template: hue is the vertical position on one rectangle, and
 * saturation and brightness are the x and y on another. OnApplyTemplate looks up named template
 * parts and wires mouse and size handlers. Dragging updates pixel positions, selector thumbs and
 * the preview and raises SelectedColorChanging, while releasing the mouse commits SelectedColor.
 * Each committed colour passes through the property-changed callback, which raises
 * SelectedColorChanged, moves the colour to the front of the recent list, stores that list in the
 * "ColorPicker" preferences node and redraws. Positions are derived from SelectedColor only after
 * the template's sizes have settled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
	public partial class ColorPicker : UserControl
	{
		/// <summary>
		/// Setting the value through SetValue, bindings or the setter all run
		/// SelectedColorPropertyChanged. Setting an equal colour runs nothing.
		/// </summary>
		public static readonly DependencyProperty SelectedColorProperty =
			DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
				new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.AffectsRender, SelectedColorPropertyChanged));

		private const int MeasuresToGo = 8;
		private readonly ColorSpace m_colorSpace;
		private bool _initialized;
		private VerticalAlignment _oldAlignment;
		private double _oldHeight;
		private int _updatedMeasures;
		private Rectangle m_colorSample;
		private ToggleButton m_header;
		private TextBlock m_hexValue;
		private Rectangle m_hueMonitor;
		private bool m_hueMonitorMouseCaptured;
		/// <summary>
		/// Pixel offset of the hue thumb, from 0 to the hue monitor's ActualHeight.
		/// </summary>
		private double m_huePos;
		private Canvas m_hueSelector;
		private Panel m_rootElement;
		private bool m_sampleMouseCaptured;
		private Canvas m_sampleSelector;
		/// <summary>
		/// m_sampleX runs from 0 to the sample's ActualWidth for saturation. m_sampleY runs from 0
		/// at full brightness to ActualHeight at black.
		/// </summary>
		private double m_sampleX;
		private double m_sampleY;
		private ScaleTransform m_scale;
		private Rectangle m_selectedColorView;
		private Popup m_selector;
		private UniformGrid m_gridLastColors;
        /// <summary>
        /// Most recent colour first, with no duplicates. It is reloaded from preferences by
        /// UpdateLastColors and rewritten by the property-changed callback.
        /// </summary>
        public List<Color> _lastColors;

		public ColorPicker()
		{
			InitializeComponent();

			DefaultStyleKey = typeof(ColorPicker);
			m_colorSpace = new ColorSpace();
			Loaded += ColorPicker_Loaded;
			Unloaded += ColorPicker_Unloaded;
		}

		public Color SelectedColor
		{
			get { return (Color)GetValue(SelectedColorProperty); }
			// The setter's UpdateVisuals repeats what the change callback already does. It matters
			// only when the value is unchanged and no callback fires.
			set {
				SetValue(SelectedColorProperty, value);
			    UpdateVisuals();
			}
		}

		public event SelectedColorChangedHandler SelectedColorChanged;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			m_rootElement = GetTemplateChild("RootElement") as Panel;
			m_hueMonitor = GetTemplateChild("HueMonitor") as Rectangle;
			m_sampleSelector = GetTemplateChild("SampleSelector") as Canvas;
			m_hueSelector = GetTemplateChild("HueSelector") as Canvas;
			m_selectedColorView = GetTemplateChild("SelectedColorView") as Rectangle;
			m_colorSample = GetTemplateChild("ColorSample") as Rectangle;
			m_hexValue = GetTemplateChild("HexValue") as TextBlock;
			m_selector = GetTemplateChild("Selector") as Popup;
			m_header = GetTemplateChild("Header") as ToggleButton;
            m_gridLastColors = GetTemplateChild("ColoresRecientesGrid") as UniformGrid;
			// The scale transform is installed on the root panel, so RootElement must exist in the
			// template or this line throws.
			m_rootElement.RenderTransform = m_scale = new ScaleTransform();

			m_hueMonitor.MouseLeftButtonDown += rectHueMonitor_MouseLeftButtonDown;
			m_hueMonitor.MouseLeftButtonUp += rectHueMonitor_MouseLeftButtonUp;
			m_hueMonitor.MouseMove += rectHueMonitor_MouseMove;

			m_colorSample.MouseLeftButtonDown += rectSampleMonitor_MouseLeftButtonDown;
			m_colorSample.MouseLeftButtonUp += rectSampleMonitor_MouseLeftButtonUp;
			m_colorSample.MouseMove += rectSampleMonitor_MouseMove;

			// detect size changes
			var dpdActualHeightM_hueMonitor = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualHeightProperty, typeof (Rectangle));
			// All eight size watchers share one handler, which only counts notifications until the
			// layout has settled.
			if (dpdActualHeightM_hueMonitor != null) dpdActualHeightM_hueMonitor.AddValueChanged(m_hueMonitor, ActualWidth_ValueChanged);
			var dpdActualWidthM_hueMonitor = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualWidthProperty, typeof (Rectangle));
			if (dpdActualWidthM_hueMonitor != null) dpdActualWidthM_hueMonitor.AddValueChanged(m_hueMonitor, ActualWidth_ValueChanged);

			var dpdActualWidthM_colorSample = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualWidthProperty, typeof (Rectangle));
			if (dpdActualWidthM_colorSample != null) dpdActualWidthM_colorSample.AddValueChanged(m_colorSample, ActualWidth_ValueChanged);
			var dpdActualHeight_colorSample = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualHeightProperty, typeof (Rectangle));
			if (dpdActualHeight_colorSample != null) dpdActualHeight_colorSample.AddValueChanged(m_colorSample, ActualWidth_ValueChanged);

			var dpDActual_m_hueSelector_Height = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualHeightProperty, typeof (Canvas));
			if (dpDActual_m_hueSelector_Height != null) dpDActual_m_hueSelector_Height.AddValueChanged(m_hueSelector, ActualWidth_ValueChanged);
			var dpDActual_m_hueSelector_Width = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualWidthProperty, typeof (Canvas));
			if (dpDActual_m_hueSelector_Width != null) dpDActual_m_hueSelector_Width.AddValueChanged(m_hueSelector, ActualWidth_ValueChanged);

			var dpDActual_m_sampleSelector_Height = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualHeightProperty, typeof (Canvas));
			if (dpDActual_m_sampleSelector_Height != null) dpDActual_m_sampleSelector_Height.AddValueChanged(m_sampleSelector, ActualWidth_ValueChanged);
			var dpDActual_m_sampleSelector_Width = DependencyPropertyDescriptor.FromProperty(
				FrameworkElement.ActualWidthProperty, typeof (Canvas));
			if (dpDActual_m_sampleSelector_Width != null) dpDActual_m_sampleSelector_Width.AddValueChanged(m_sampleSelector, ActualWidth_ValueChanged);

            // The recent-colour swatches are the Rectangle children of the grid, and clicking one
            // commits its colour.
            foreach (var rectangle in m_gridLastColors.Children.OfType<Rectangle>())
                rectangle.MouseLeftButtonUp += rectangle_MouseLeftButtonUp;

			UpdateVisuals();
		}

		private void ActualWidth_ValueChanged(object a_sender, System.EventArgs a_e)
		{
			// The first six size notifications are ignored. On the seventh, the thumbs are placed
			// at full saturation and brightness with hue 0. UpdateVisuals then overwrites them
			// from SelectedColor once the hue monitor has a height.
			if (!_initialized)
			{
				if (_updatedMeasures < 6) 
                    _updatedMeasures++;
				else
				{
					m_sampleX = m_colorSample.ActualWidth;
					m_sampleY = 0;

					m_huePos = 0;

					_initialized = true;
					RemoveSizeWatchers(m_hueMonitor);
					RemoveSizeWatchers(m_colorSample);
					RemoveSizeWatchers(m_hueSelector);
					RemoveSizeWatchers(m_sampleSelector);
					UpdateVisuals();
				}
			}
			else if (a_sender != null)
			{
				RemoveSizeWatchers(a_sender);
			}
		}

		private void RemoveSizeWatchers(object element)
		{
			var type = element is Rectangle ? typeof (Rectangle) : typeof (Canvas);
			var height = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, type);
			if (height != null) height.RemoveValueChanged(element, ActualWidth_ValueChanged);
			var width = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualWidthProperty, type);
			if (width != null) width.RemoveValueChanged(element, ActualWidth_ValueChanged);
		}

		/// <summary>
		/// A picker taken out of its window drops its size watchers, so the descriptors no longer
		/// hold it, even when its selector was never opened and the layout never settled.
		/// </summary>
		private void ColorPicker_Unloaded(object sender, RoutedEventArgs e)
		{
			if (m_hueMonitor == null) return;
			RemoveSizeWatchers(m_hueMonitor);
			RemoveSizeWatchers(m_colorSample);
			RemoveSizeWatchers(m_hueSelector);
			RemoveSizeWatchers(m_sampleSelector);
		}

		/// <summary>
		/// Puts the size watchers back while the layout has not settled. Each is removed first, so
		/// the ones OnApplyTemplate added are not doubled.
		/// </summary>
		private void ColorPicker_Loaded(object sender, RoutedEventArgs e)
		{
			if (_initialized || m_hueMonitor == null) return;
			foreach (var element in new FrameworkElement[] { m_hueMonitor, m_colorSample, m_hueSelector, m_sampleSelector })
			{
				RemoveSizeWatchers(element);
				var type = element is Rectangle ? typeof (Rectangle) : typeof (Canvas);
				var height = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, type);
				if (height != null) height.AddValueChanged(element, ActualWidth_ValueChanged);
				var width = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualWidthProperty, type);
				if (width != null) width.AddValueChanged(element, ActualWidth_ValueChanged);
			}
		}

		/// <summary>
		///   Update vertical position of slider thumb, based on given mouse position
		/// </summary>
		/// <param name = "sender"></param>
		/// <param name = "e"></param>
		private void rectHueMonitor_MouseLeftButtonDown(object sender, MouseEventArgs e)
		{
			// The capture flag returned here is what lets DragSliders move the hue thumb, both now
			// and in later MouseMove events.
			m_hueMonitorMouseCaptured = m_hueMonitor.CaptureMouse();

			DragSliders(0, e.GetPosition(sender as IInputElement).Y);
		}

		private void rectHueMonitor_MouseLeftButtonUp(object sender, MouseEventArgs e)
		{
			m_hueMonitor.ReleaseMouseCapture();
			m_hueMonitorMouseCaptured = false;
			// Only mouse-up commits the colour. While dragging, only SelectedColorChanging is
			// raised.
			SetValue(SelectedColorProperty, GetColor());// 'update' color property per mouse-up
		}

		private void rectHueMonitor_MouseMove(object sender, MouseEventArgs e)
		{
			// This does not check capture itself, because DragSliders ignores the move unless the
			// hue capture flag is set.
			DragSliders(0, e.GetPosition(sender as IInputElement).Y);
		}

		private void rectSampleMonitor_MouseLeftButtonDown(object sender, MouseEventArgs e)
		{
			m_sampleMouseCaptured = m_colorSample.CaptureMouse();
			var pos = e.GetPosition(sender as IInputElement);
			DragSliders(pos.X, pos.Y);
		}

		private void rectSampleMonitor_MouseLeftButtonUp(object sender, MouseEventArgs e)
		{
			m_colorSample.ReleaseMouseCapture();

			m_sampleMouseCaptured = false;
			SetValue(SelectedColorProperty, GetColor());
		}

		private void rectSampleMonitor_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_sampleMouseCaptured) return;
			var pos = e.GetPosition(sender as IInputElement);
			DragSliders(pos.X, pos.Y);
		}

		/// <summary>
		/// Maps thumb pixels to HSV. For example, m_huePos 50 on a 200-pixel monitor gives hue 90.
		/// A sample thumb at the top-right corner gives saturation 1 and value 1.
		/// </summary>
		private Color GetColor()
		{
			double val = 1.0 - m_sampleY/m_colorSample.ActualHeight;
			double sat = m_sampleX/m_colorSample.ActualWidth;
			double hue = m_huePos/m_hueMonitor.ActualHeight*360.0;

			return m_colorSpace.ConvertHsvToRgb(hue, sat, val);
		}

		private void UpdateSatValSelection()
		{
			if (m_colorSample == null) return;

			m_sampleSelector.SetValue(Canvas.LeftProperty, m_sampleX - m_sampleSelector.ActualHeight/2.0);
			m_sampleSelector.SetValue(Canvas.TopProperty, m_sampleY - m_sampleSelector.ActualHeight/2.0);

			var color = GetColor();
            m_selectedColorView.Fill = new SolidColorBrush(color);

            FireSelectedColorChangingEvent(color);
		}

		private void UpdateHueSelection()
		{
			if (m_hueMonitor == null) return;
			// The hue position is rescaled to 0..255 for ColorSpace, and the colour it returns
			// becomes the backdrop of the saturation/brightness square.
			var newColor = m_colorSpace.GetColorFromPosition(m_huePos/m_hueMonitor.ActualHeight*255.0);
            m_colorSample.Fill = new SolidColorBrush(newColor);
            
            m_hueSelector.SetValue(Canvas.TopProperty, m_huePos - m_hueSelector.ActualHeight / 2.0);

            var color = GetColor();
            m_selectedColorView.Fill = new SolidColorBrush(color);
            
            FireSelectedColorChangingEvent(color);
		}

        /// <summary>
        /// The stored string is the recent colours' ToString forms joined by '@', and each one is
        /// parsed back with ColorConverter. Swatches fill in list order, and swatches beyond the
        /// list are painted Transparent.
        /// </summary>
        private void UpdateLastColors()
        {
            string ultColores = EasyPreferences.Settings.GetNode("ColorPicker").GetAttribute("LastColors");

            if (!string.IsNullOrWhiteSpace(ultColores))
            {
                _lastColors = ultColores.Split('@').Select(e => (Color) ColorConverter.ConvertFromString(e)).ToList();
            }

            if (_lastColors != null)
            {
                int pos = 0;
                foreach (var rectangle in m_gridLastColors.Children.OfType<Rectangle>())
                {
                    var color = Colors.Transparent;

                    if (pos < _lastColors.Count())
                    {
                        color = _lastColors.ElementAt(pos);
                        pos++;
                    }

                    rectangle.Fill = new SolidColorBrush(color);
                }
            }
        }

        private void rectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var rectangle = sender as Rectangle;
            // Transparent marks an empty swatch, so clicks on empty swatches are ignored.
            if (rectangle.Fill is SolidColorBrush && (rectangle.Fill as SolidColorBrush).Color != Colors.Transparent)
            {
                SetValue(SelectedColorProperty, (rectangle.Fill as SolidColorBrush).Color);
            }
        }

		private void UpdateVisuals()
		{
			// Before the layout has settled, only the preview rectangle is painted, because the
			// thumb positions need real sizes.
			if (!_initialized || m_hueMonitor == null|| m_hueMonitor.ActualHeight == 0)
			{
			    if (m_selectedColorView != null)
			    {
                    m_selectedColorView.Fill = new SolidColorBrush(SelectedColor);
			    }
			}
			else
			{
				Color color = SelectedColor;
				var colorSpace = new ColorSpace();
				var hsv = colorSpace.ConvertRgbToHsv(color);
				// An achromatic colour such as grey comes back with NaN hue, so 180 is used and
				// the hue thumb sits at half height.
				if (double.IsNaN(hsv.Hue))
					hsv = new HSV(180, hsv.Saturation, hsv.Value);

				m_huePos = hsv.Hue/360*m_hueMonitor.ActualHeight;
				// This inverts GetColor. Value 1 gives y 0 (top), and value 0.25 on a 100-pixel
				// square gives y 75.
				m_sampleY = -1*(hsv.Value - 1)*m_colorSample.ActualHeight;
				m_sampleX = hsv.Saturation*m_colorSample.ActualWidth;

				// Hue goes first so the square's backdrop matches before the preview and the
				// Changing event are updated.
				UpdateHueSelection();
				UpdateSatValSelection();
                UpdateLastColors();
			}
		}

		/// <summary>
		///   Update sliders according to dimensions of representations
		/// </summary>
		private void DragSliders(double x, double y)
		{
			// dragging hue
			if (m_hueMonitorMouseCaptured)
			{
				// Positions are clamped to the element's bounds. For example, y = -5 gives 0, and
				// y = 250 on a 200-pixel monitor gives 200.
				if (y < 0) m_huePos = 0;
				else if (y > m_hueMonitor.ActualHeight) m_huePos = m_hueMonitor.ActualHeight;
				else m_huePos = y;
				UpdateHueSelection();
			}
			else if (m_sampleMouseCaptured)
			{
				if (x < 0) m_sampleX = 0;
				else if (x > m_colorSample.ActualWidth) m_sampleX = m_colorSample.ActualWidth;
				else m_sampleX = x;

				if (y < 0) m_sampleY = 0;
				else if (y > m_colorSample.ActualHeight) m_sampleY = m_colorSample.ActualHeight;
				else m_sampleY = y;

				UpdateSatValSelection();
			}
		}

		/// <summary>
		/// If one dimension is unbounded, it copies the other's ratio. For example, available 300×∞
		/// with content 150×100 gives 2×2. If both are unbounded, the result is 1×1, and zero
		/// content size gives a scale of 0.
		/// </summary>
		private Size ComputeScaleFactor(Size availableSize,
			Size contentSize)
		{
			double scaleX = 1.0;
			double scaleY = 1.0;

			bool isConstrainedWidth = !double.IsPositiveInfinity(availableSize.Width);
			bool isConstrainedHeight = !double.IsPositiveInfinity(availableSize.Height);
			if (isConstrainedWidth || isConstrainedHeight)
			{
				scaleX = contentSize.Width == 0.0 ? 0.0 : availableSize.Width/contentSize.Width;
				scaleY = contentSize.Height == 0.0 ? 0.0 : availableSize.Height/contentSize.Height;

				if (!isConstrainedWidth) scaleX = scaleY;
				else if (!isConstrainedHeight) scaleY = scaleX;
			}
			return new Size(scaleX, scaleY);
		}

		/// <summary>
		///   Will inform client that a color is currently under the pointer. 
		///   This may be simply a selection of a color of the palette, but it can also be a change of the hue, saturation or value
		///   slider while the corresponding buttons are pressed.
		/// </summary>
		/// <param name = "selectedColor">Temporary color during selection</param>
		private void FireSelectedColorChangingEvent(Color selectedColor)
		{
			if (SelectedColorChanging != null)
			{
				var arguments = new SelectedColorEventArgs(selectedColor);
				SelectedColorChanging(this, arguments);
			}
		}

		public event SelectedColorChangingHandler SelectedColorChanging;

		/// <summary>
		/// Every commit from the mouse, a swatch, a binding or the setter is recorded here. The
		/// colour is removed if present and reinserted at index 0, the list is persisted, and
		/// UpdateVisuals reloads the swatches from the stored string.
		/// </summary>
		private static void SelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            var control = d as ColorPicker;

            if (control != null)
            {
                var color = (Color)e.NewValue;

                if (control.SelectedColorChanged != null)
                {
                    var arguments = new SelectedColorEventArgs(color);
                    control.SelectedColorChanged(control, arguments);
                }

                if (control._lastColors == null)
                {
                    string stored = EasyPreferences.Settings.GetNode("ColorPicker").GetAttribute("LastColors");
                    control._lastColors = string.IsNullOrWhiteSpace(stored)
                        ? new List<Color>()
                        : stored.Split('@').Select(s => (Color) ColorConverter.ConvertFromString(s)).ToList();
                }

                if (control._lastColors.Contains(color))
                {
                    control._lastColors.Remove(color);
                }

                control._lastColors.Insert(0, color);

                string ultColores = string.Join("@", control._lastColors.Select(lastColor => lastColor.ToString()));

                EasyPreferences.Settings.GetNode("ColorPicker").SetAttribute("LastColors", ultColores);

                control.UpdateVisuals();
            }
		}
	}

	/// <summary>
	///   Struct to contain hue, saturation and value of a RGB-color
	/// </summary>
	internal struct HSV
	{
		/// <summary>
		/// Hue is in degrees, 0..360 as used by the picker. Saturation and value are 0..1.
		/// </summary>
		private readonly double m_hue;
		private readonly double m_saturation;
		private readonly double m_value;

		public HSV(double hue, double saturation, double value)
		{
			m_hue = hue;
			m_saturation = saturation;
			m_value = value;
		}

		public double Hue
		{
			get { return m_hue; }
		}

		public double Saturation
		{
			get { return m_saturation; }
		}

		public double Value
		{
			get { return m_value; }
		}
	}
}
