// Stand-in for MVVMC's Controller: shows the {Action}View of its namespace in its region, with the {Action}ViewModel where one exists.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MVVMC
{
    public abstract class Controller
    {
        private MVVMCViewModel current;

        /// <summary>
        /// Where the pages show.
        /// </summary>
        public ContentControl Region { get; set; }

        public virtual void Initial()
        {
        }

        public void ExecuteNavigation(string action)
        {
            ExecuteNavigation(null, null, action);
        }

        /// <summary>
        /// Calls OnLeave on the page being left, then creates the new page's view model, hands
        /// over the parameter and calls Initialize and OnLoad, and then shows the view bound to it.
        /// </summary>
        public void ExecuteNavigation(object parameter, Dictionary<string, object> viewBag, string action)
        {
            string name = GetType().Namespace + "." + action;
            Type viewType = GetType().Assembly.GetType(name + "View", true);
            Type viewModelType = GetType().Assembly.GetType(name + "ViewModel");

            if (current != null)
                current.OnLeave(new LeavingPageEventArgs(action));

            current = viewModelType == null ? null : (MVVMCViewModel)Activator.CreateInstance(viewModelType);
            if (current != null)
            {
                current.NavigationParameter = parameter;
                current.ViewBag = viewBag;
                current.Initialize();
                current.OnLoad();
            }
            FrameworkElement view = (FrameworkElement)Activator.CreateInstance(viewType);
            view.DataContext = current;
            Region.Content = view;
        }
    }
}
