// Part of the Visual Studio stand-in: EnvDTE.Windows / EnvDTE80.Windows2, the windows and the tool windows add-ins create.
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    [StandsFor(typeof(Windows2), typeof(Windows))]
    public class WindowList : ItemList
    {
        private readonly DteModel app;

        internal WindowList(DteModel app) { this.app = app; }

        protected override string KeyOf(object o)
        {
            return ((WindowModel)o).ObjectKind ?? ((WindowModel)o).Caption;
        }

        /// <summary>Creates the UserControl classType from the assembly file and docks it in the main window (hidden until Visible is set).</summary>
        public WindowModel CreateToolWindow2(AddInModel addIn, string assembly, string classType, string caption, string guidPosition, ref object control)
        {
            control = Assembly.LoadFrom(assembly).CreateInstance(classType);
            WindowModel w = new WindowModel(app) { Caption = caption, ObjectKind = guidPosition, Type = vsWindowType.vsWindowTypeToolWindow, Object = control };
            List.Add(w);
            if (app.Form != null) app.Form.AddToolWindow(w);
            return w;
        }
    }
}
