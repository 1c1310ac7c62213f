/*
 * Serves as a base for switchable panels that reach their host window only through reflection. The
 * static ParentWindow, shared by every panel, must expose public GetCurrentPanel, ShowPanel and
 * ShowPreviousPanel methods, which are looked up by name on each call. Subclasses override
 * Validate, Volver, CerrarEstudio and InitializeHeader; Initialize calls InitializeHeader.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public class GiocondaMenu : UserControl, IDisposable
    {
        public delegate bool CloseCaseEvent();       
        
        public GiocondaMenu()
        {          

        }

        public GiocondaMenu(Window parentWindow)
        {
           
            // ParentWindow is static, so constructing any panel with a window points every panel
            // at that window.
            ParentWindow = parentWindow;

        }

        public event CloseCaseEvent CloseCase;
        public bool IsDefault = false;


        private bool OnCloseCase()
        {
            bool estado = true;
            CloseCaseEvent handler = CloseCase;
            // With no subscriber, closing is allowed; with several subscribers, the return value
            // of the last one invoked decides.
            if (handler != null) estado = handler();               
                
            return estado;
        }

        public static Window ParentWindow { get; set; }

        public virtual void InitializeHeader()
        {            
        }
        public static void ShowOtherPanel(bool isForValidateCurrent, PanelesVentanas result, object custom = null)
        {
            // Without validation the panel is shown at once; otherwise the current panel's
            // Validate decides, and false leaves the window unchanged.
            bool perform = !isForValidateCurrent;

            if (isForValidateCurrent)
            {
                MethodInfo mGetCurrentPanel = ParentWindow.GetType().GetMethod("GetCurrentPanel");
                GiocondaMenu current = (GiocondaMenu)mGetCurrentPanel.Invoke(ParentWindow, null);
                perform = current.Validate();                             
            }
               

            if (perform)
            {
                MethodInfo mShowPanel = ParentWindow.GetType().GetMethod("ShowPanel");                
                // ShowPanel receives the target value and the custom object as its two arguments;
                // custom defaults to null.
                mShowPanel.Invoke(ParentWindow, new object[] { result, custom });                
            }
        }

        public static void ShowPreviousPanel()
        {
            MethodInfo mShowPanel = ParentWindow.GetType().GetMethod("ShowPreviousPanel");
            mShowPanel.Invoke(ParentWindow, null);             
        }

        public void Invoke(string functionName)
        {
            // Calls a public parameterless instance method by name, because GetMethod with only a
            // name does not find non-public members.
            this.GetType().GetMethod(functionName).Invoke(this, null);
        }

        public virtual void Volver()
        {
        }

        public virtual bool Validate()
        {
            return true;
        }

        public virtual bool CerrarEstudio()
        {
            return OnCloseCase();
        }


        public virtual void Initialize()
        {
            InitializeHeader();
        }

        public virtual void Dispose()
        {
        }
    }
}
