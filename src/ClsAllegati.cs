/*
 * Groups a string identifier, a file name and raw bytes.
 */
namespace DaltaZa
{
    public class ClsAllegati
    {
        public string idAllegato { get; set; }
        public string NomeFile { get; set; }
        public byte[] Allegato { get; set; }

    }
}
