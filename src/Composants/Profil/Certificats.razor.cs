using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using Partage.Composants.Certificats;

namespace CoreUiBlazor.Composants.Profil
{
    [Authorize]
    public partial class Certificats
    {
    }
}
