using System.Windows.Forms;
using Mivolin.Common.Utility;
using Mivolin.Integ.Presenters;

namespace Mivolin.Integ.UI
{
    /// <summary>
    /// Gives the transaction screen its presenter, made for this view by the container. The
    /// designer has no container, so there the presenter stays null.
    /// </summary>
    public class TerminalAdapterMainFormBaseClassToMakeDesignerWork : Form
    {
        private readonly ITerminalAdapterPresenter _presenter;

        public TerminalAdapterMainFormBaseClassToMakeDesignerWork()
        {
            if (IoC.Container != null) _presenter = IoC.ResolvePresenter<ITerminalAdapterPresenter>(this);
        }

        protected ITerminalAdapterPresenter Presenter
        {
            get { return _presenter; }
        }
    }
}
