/*
 * Four certificate options: allowed or hidden authorities and certificates.
 */
namespace CoreUiBlazor.Pages.Administration.Organisation.Modeles
{
    public enum TypeOptionsCertificats
    {
        autoritesAutorises,
        autoritesCachees,
        certificatsAutorises,
        certificatsCaches
    }
}
