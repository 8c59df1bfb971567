/*
 * Declares an empty internal view model with only a parameterless constructor.
 */
namespace NorveLix.ViewModels.ActionSheet
{
	class ActionSheetViewModel
    {
		public ActionSheetViewModel()
		{
		}
	}
}
