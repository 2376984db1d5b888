namespace PelriNo.Models
{
    public enum MenuItemType
    {
        Browse,
        About
    }
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public string iconpath { get; set; }
        
    }
}
