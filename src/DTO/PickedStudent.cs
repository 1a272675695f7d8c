/*
 * Holds one student picked for transfer, with Habilitacoes and Percurso flags and the target
 * school's code, name and URL.
 */
using GalmelioDal.DALIDENT;

namespace StudentSender.DTO
{
    public class PickedStudent
    {
        public IdentAluno Ident { get; set; }
        public bool Habilitacoes { get; set; }
        public bool Percurso { get; set; }
        public string CodEscola { get; set; }
        public string Escola { get; set; }
        public string URL { get; set; }
    }
}
