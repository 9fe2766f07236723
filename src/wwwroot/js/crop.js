// Rognage d'image (CropImageProfil) autour de cropperjs 1.x (wwwroot/lib/cropperjs).

window.Crop = (function () {
    var cropper = null;

    /** Type MIME de l'image rendue pour une extension ("jpg" → image/jpeg). */
    function typeImage(extension) {
        var e = (extension || "png").toLowerCase();
        return "image/" + (e === "jpg" ? "jpeg" : e);
    }

    /** Lit l'option d'un bouton : nombre, objet JSON ou texte. */
    function option(valeur) {
        if (valeur === undefined || valeur === null || valeur === "") return undefined;
        try { return JSON.parse(valeur); } catch (e) { return valeur; }
    }

    /** Applique au rognage l'action d'un bouton data-method / data-option / data-second-option. */
    function action(bouton, dotNetRef, type) {
        var methode = bouton.getAttribute("data-method");
        var premiere = option(bouton.getAttribute("data-option"));
        if (!cropper || !methode) return;
        if (methode === "getCroppedCanvas") {
            var image = cropper.getCroppedCanvas(premiere).toDataURL(type);
            cropper.destroy();
            cropper = null;
            dotNetRef.invokeMethodAsync("ResponseMethod", image).finally(function () { dotNetRef.dispose(); });
            return;
        }
        cropper[methode](premiere, option(bouton.getAttribute("data-second-option")));
        // Les retournements alternent : le prochain clic annule celui-ci.
        if (methode === "scaleX" || methode === "scaleY") bouton.setAttribute("data-option", -premiere);
    }

    /** Pose le rognage sur l'image de la boîte de dialogue dès qu'elle est affichée et chargée. */
    function demarrer(img, dotNetRef, tailleLibre, type) {
        if (cropper) cropper.destroy();
        cropper = new Cropper(img, { aspectRatio: tailleLibre ? NaN : 1, viewMode: 1, autoCropArea: 1, preview: ".img-preview" });
        var conteneur = img.closest(".mud-dialog") || document;
        conteneur.addEventListener("click", function (e) {
            var bouton = e.target.closest("[data-method]");
            if (bouton && conteneur.contains(bouton)) action(bouton, dotNetRef, type);
        });
    }

    return {
        /**
         * Appelé avant le premier rendu de la boîte de dialogue : attend l'image (.img-container img), puis la rend
         * rognable ; le bouton caché "cropButton" (getCroppedCanvas) renvoie l'image rognée en URI data à
         * dotNetRef.ResponseMethod.
         */
        image: function (dotNetRef, tailleLibre, extension) {
            var essais = 0;
            (function attendre() {
                var images = document.querySelectorAll(".img-container img:not(.cropper-hidden)");
                var img = images[images.length - 1];
                if (!img) {
                    if (essais++ < 200) setTimeout(attendre, 50);
                    return;
                }
                if (img.complete) demarrer(img, dotNetRef, tailleLibre, typeImage(extension));
                else img.addEventListener("load", function () { demarrer(img, dotNetRef, tailleLibre, typeImage(extension)); }, { once: true });
            })();
        }
    };
})();
