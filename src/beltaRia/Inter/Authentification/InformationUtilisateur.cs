/*
 * Carries a user's name as a serializable value, exposed under the data-member name
 * nomUtilisateur.
 */
using System;
using System.Runtime.Serialization;

namespace beltaRia.Inter.Authentification;

[Serializable]
public class InformationUtilisateur
{
    [DataMember(Name = "nomUtilisateur")]
    public string NomUtilisateur { get; set; }
}
