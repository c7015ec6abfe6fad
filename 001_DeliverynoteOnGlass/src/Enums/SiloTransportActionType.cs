using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass.Enums
{
    public enum SiloTransportActionType
    {
        /// <summary>
        /// None is the first member, value 0.
        /// </summary>
        None,
        InstallOnSite, // Baustelle montieren
        PlantTransfer,// Standortwechsel
        BlowIn, // Einblasen
        Collect, // Einziehen
        ChangeSite, // Baustelle kippen
        Reposition, // Umstellung
        /// <summary>
        /// The only member without an inline comment.
        /// </summary>
        ReturnWeighingByBlowingIn
    }
}
