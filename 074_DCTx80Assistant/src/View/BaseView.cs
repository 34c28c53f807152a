/*
 * Abstract UserControl base requiring derived views to implement language updating.
 */
using System.Windows.Controls;

namespace DCTx80_Assistant.View
{
    public abstract class BaseView : UserControl
    {
        protected BaseView()
        {
        }
        public abstract void UpdateLanguage();
    }
}
