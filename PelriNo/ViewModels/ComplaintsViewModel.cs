namespace PelriNo.ViewModels
{
    // Created by the side menu (MenuPageNew); the complaints entry opens App.ComplaintUrl.
    public class ComplaintsViewModel
    {
    }
}
