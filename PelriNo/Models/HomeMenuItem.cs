/*
 * Menu identifiers and the item record that menu lists bind to.
 */
namespace PelriNo.Models
{
    public enum MenuItemType
    {
        /// <summary>
        /// Browse and About implicitly get the values 0 and 1, the same as Home and PatientRights,
        /// so a switch cannot tell them apart.
        /// </summary>
        Browse,
        About,
        // Side menu (MenuPageNew) in list order; MasterPage uses the second names (4 = complaints link, 6 = logout).
        Home = 0,
        PatientRights = 1,
        HealthCalculator = 2,
        Faq = 3,
        Complaints = 4,
        Setting = 5,
        Logout = 6,
        home = Home,
        fquestion = PatientRights,
        wltools = HealthCalculator,
        ContactUs = Faq,
        Complaint = Complaints,
        language = Setting
    }
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public string iconpath { get; set; }
        
    }
}
