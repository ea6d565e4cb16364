/*
 * Empty Prism view model that holds no state and exposes no commands.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace RubiconConfigurator.UI.ViewModels
{
    public class AreaGraphChartViewModel : BindableBase
    {
        public AreaGraphChartViewModel()
        {
          
        }
    }
}
