/*
 * Links a model element to a taxonomy element and gives dependency-property access that works from
 * any thread. SetValue and GetValue run directly on the object's dispatcher thread. From any other
 * thread they send the call through Dispatcher.Invoke at Render priority and block the caller
 * until the UI thread has done it. Dispose only flags the instance and drops the taxonomy link;
 * Study overrides it and calls it last.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	/// <summary>
	/// Base class for orthodontic elements (such as those that make up the orthodontic model)
	/// </summary>
	[Serializable]
	public abstract class OrthodonticElement : DependencyObject, IDisposable
	{
		/// <summary>
		/// Indicates whether this instance has been disposed
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Creates an instance bound to the given taxonomy element
		/// </summary>
		/// <param name="giocondaElement"></param>
		public OrthodonticElement(GiocondaElement giocondaElement)
		{
			_isDisposed = false;
			BoundTaxonomyElement = giocondaElement;
		}

		/// <summary>
		/// Sets a dependency property value
		/// </summary>
		/// <param name="dp"></param>
		/// <param name="value"></param>
		protected new void SetValue(DependencyProperty dp, object value)
		{
			// A DependencyObject may only be touched on the thread that created it, so the direct
			// path is taken only when the caller already is that thread.
			if(Thread.CurrentThread == Dispatcher.Thread)
			{
				base.SetValue(dp, value);
				return;
			}
			// Changed the value of a dependency property outside the GUI can cause errors
			Dispatcher.Invoke(DispatcherPriority.Render, new SendOrPostCallback(o => base.SetValue(dp, value)), value);
		}

		/// <summary>
		/// Obtains the value dependency properties
		/// </summary>
		/// <param name="dp"></param>
		/// <returns></returns>
		protected new object GetValue(DependencyProperty dp)
		{
			// Uses the same thread test as SetValue; from another thread the read is queued at
			// Render priority and the caller waits for the boxed result.
			return
				Thread.CurrentThread == Dispatcher.Thread ? base.GetValue(dp) :
				Dispatcher.Invoke(
						   DispatcherPriority.Render,
						   new DispatcherOperationCallback(o => base.GetValue(dp)), dp);
		}
		#region Properties
		/// <summary>
		/// Gets or sets the taxonomy element associated to this entity
		/// </summary>
		public GiocondaElement BoundTaxonomyElement { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance has been disposed
		/// </summary>
		public bool IsDiposed{ get { return _isDisposed; } }
		#endregion

		/// <summary>
		/// Releases all resources used by the object
		/// </summary>
		public virtual void Dispose()
		{
			// Nothing else is released here; the flag is only read back through IsDiposed.
			_isDisposed = true;
			BoundTaxonomyElement = null;
		}
	}
}
