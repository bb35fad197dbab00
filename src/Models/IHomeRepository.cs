namespace OnlineShoppingWebsite.Models
{
    /// <summary>
    /// Inteface of Home repository containing function signature for data management
    /// </summary>
    public interface  IHomeRepository

    {
        /// <summary>
        /// Records a newly registered customer account.
        /// </summary>
        void registerClient(Client c);
    }
}
