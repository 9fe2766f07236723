/*
 * Frequency choice: once (0) or always (1), with explicit values.
 */
namespace CoreUiBlazor.Modeles
{
    public enum TypeFrequence
    {
        UneFois = 0,
        Toujours = 1       
    }
}
