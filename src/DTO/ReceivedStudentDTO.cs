/*
 * Pairs a ReceivedStudent entry with its processo string.
 */
using GalmelioDal.IdentOrmModel;

namespace StudentSender.DTO
{
    public class ReceivedStudentDTO
    {
        public ReceivedStudent entry { get; set; }
        public string processo { get; set; }
    }
}
