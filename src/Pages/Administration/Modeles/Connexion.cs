/*
 * Row model for the connections grid, filled by JSON deserialization, with DefinirType turning a
 * label chosen in the grid's select into the type value posted to the server.
 */
using CoreUiBlazor.Shared;

namespace CoreUiBlazor.Pages.Administration.Modeles;

public partial class Connexion
{
    public string Code { get; set; } = string.Empty;
    public string Libelle { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public int Identifiant { get; set; }

    /// <summary>
    /// A label that matches none of the three leaves Type as it was.
    /// </summary>
    public void DefinirType(string valeur)
    {
        if (valeur == Resources.GestionConnexionsVersionDefaut)
        {
            this.Type = Resources.GestionConnexionsDefaut;
        }
        else if (valeur == Resources.GestionConnexionsNouvelleVersion)
        {
            this.Type = Resources.GestionConnexionsV5;
        }
        else if (valeur == Resources.GestionConnexionsAncienneVersion)
        {
            this.Type = Resources.GestionConnexionsV4;
        }
    }
}
