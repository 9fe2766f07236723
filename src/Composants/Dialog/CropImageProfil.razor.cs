/*
 * A dialog that hands an image to a JavaScript cropper and returns the cropped result through
 * MudBlazor's dialog result. On initialization it passes a .NET reference, the free-size flag and
 * the extension to Crop.image. The script later calls ResponseMethod, which closes the dialog with
 * the string it received. Valider only clicks the cropButton element, so the result arrives
 * through that callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Composants.Dialog
{
    [Authorize]
    public partial class CropImageProfil : ComponentBase
    {
        [CascadingParameter]
        private MudDialogInstance MudDialog {get; set; }

        /// <summary>
        /// Image en octet à couper
        /// </summary>
        [Parameter]
        public byte[] Image {get; set; }

        /// <summary>
        /// Extension de l'image
        /// </summary>
        [Parameter]
        public string Extension {get; set; } = "jpg";

        /// <summary>
        /// pas de ratio mais taille libre
        /// </summary>
        [Parameter]
        public bool TailleLibre {get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await JsRuntime.InvokeVoidAsync("Crop.image", DotNetObjectReference.Create(this), TailleLibre, GetExtension());
        }

        [JSInvokable]
        public void ResponseMethod(string data)
        {
            MudDialog.Close(DialogResult.Ok(data));
        }

        private void Close()
        {
            MudDialog.Cancel();
        }
        private string GetImage()
        {
            var base64 = Convert.ToBase64String(Image);
            // This builds a data URL: for example, extension png gives data:image/png;base64,
            // followed by the bytes. Image must not be null, because Convert.ToBase64String throws
            // on null.
            return "data:image/" + GetExtension() +";base64," + base64;
        }

        private string GetExtension()
        {
            // This turns .png into png, so the data URL and the script both get the bare
            // extension.
            return Extension.TrimStart('.');
        }

        private async Task Valider()
        {
            await JsRuntime.InvokeVoidAsync("clickOnElementById", "cropButton");
        }
    }
}
