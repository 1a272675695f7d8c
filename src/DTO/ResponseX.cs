/*
 * Carries a flag saying whether an entry was registered, plus error text.
 */
namespace StudentSender.DTO
{
    public class ResponseX
    {
        public  bool EntryRegisted { get; set; }
        public  string Error { get; set; }
    }
}
