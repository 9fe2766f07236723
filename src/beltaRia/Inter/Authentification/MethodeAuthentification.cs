/*
 * Serializable description of one authentication method, which also exposes its icon as a
 * ready-made data URI.
 */
using System;
using System.Runtime.Serialization;

namespace beltaRia.Inter.Authentification;

[Serializable]
public class MethodeAuthentification
{
    [DataMember(Name = "type")]
    public string Type { get; set; }
    [DataMember(Name = "nom")]
    public string Nom { get; set; }
    [DataMember(Name = "urlRelative")]
    public string UrlRelative { get; set; }
    [DataMember(Name = "urlIcone")]
    public string UrlIcone { get; set; }

    /// <summary>
    /// UrlIcone is treated as base64 PNG content, so "abc" becomes data:image/png;base64,abc; a
    /// null icon stays null instead of becoming a bare prefix.
    /// </summary>
    public string UrlIconeAvecPrefixe => UrlIcone is null ? null : $"data:image/png;base64,{UrlIcone}";
}
