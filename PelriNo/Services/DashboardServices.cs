namespace PelriNo.Services
{
    // Created by App at start; nothing uses it.
    public class DashboardServices
    {
    }
}
