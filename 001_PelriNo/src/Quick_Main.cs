namespace PelriNo.Models
{
}
