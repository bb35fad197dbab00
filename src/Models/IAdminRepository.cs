using System.Web;

namespace OnlineShoppingWebsite.Models
{
    /// <summary>
    /// Inteface of Admin repository containing function signature for data management
    /// </summary>
    public interface IAdminRepository
    {
        /// <summary>
        /// Stores a new catalogue item for administrators.
        /// </summary>
        void add(Product p);
        /// <summary>
        /// Saves changes to an existing item, matched by Id.
        /// </summary>
        void update(Product p);
    }
}
