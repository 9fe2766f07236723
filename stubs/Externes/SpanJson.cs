// Stand-in de SpanJson : désérialisation UTF-8 confiée à System.Text.Json (noms de membres exacts).
namespace SpanJson
{
    /// <summary>Sérialiseur JSON.</summary>
    public static class JsonSerializer
    {
        /// <summary>API générique.</summary>
        public static class Generic
        {
            /// <summary>Entrée en UTF-8.</summary>
            public static class Utf8
            {
                /// <summary>Désérialise des octets UTF-8 (noms sensibles à la casse).</summary>
                public static T Deserialize<T>(byte[] utf8Json) => System.Text.Json.JsonSerializer.Deserialize<T>(utf8Json);
            }
        }
    }
}
