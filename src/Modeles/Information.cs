namespace CoreUiBlazor.Modeles
{
    /// <summary>
    /// Broadcast message model. DateDebut and DateFin are only meaningful when ActiverDate is set.
    /// </summary>
    public class Information
    {
        /// <summary>
        /// Id
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Contenu
        /// </summary>
        public string Contenu { get; set; }

        /// <summary>
        /// Activation de la période de diffusion
        /// </summary>
        public bool ActiverDate { get; set; }

        /// <summary>
        /// Date de début
        /// </summary>
        public DateTime DateDebut { get; set; }

        /// <summary>
        /// Date de fin
        /// </summary>
        public DateTime DateFin { get; set; }

        /// <summary>
        /// fréquence d'affichage en heures
        /// </summary>
        public int Frequence { get; set; }

        /// <summary>
        /// Hote
        /// </summary>
        public int IdentifiantHote { get; set; }

        public Information()
        {
            // A new instance starts at -1 rather than the int default of 0.
            Identifiant = -1;
            // A frequency of 0 is the explicit starting value, set here alongside the identifier.
            Frequence = 0;
        }
    }
}
