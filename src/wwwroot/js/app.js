// Fonctions appelées par le programme au moyen d'IJSRuntime.

/** Note le thème Syncfusion choisi ("material" ou "material-dark") : aucune feuille Syncfusion n'est livrée. */
window.setSyncfusionTheme = function (theme) {
    var lien = document.getElementById("theme-syncfusion");
    if (lien) lien.setAttribute("data-theme", theme);
};

/** Bascule le mode de couleur ("light" ou "dark") de la page. */
window.setBootstrapTheme = function (theme) {
    document.documentElement.setAttribute("data-bs-theme", theme);
};

/** Pose les rôles et libellés ARIA des onglets du profil. */
window.setAccessibilityTabs = function () {
    document.querySelectorAll(".profil-tab .mud-tabs-toolbar").forEach(function (barre) {
        barre.setAttribute("role", "tablist");
        barre.setAttribute("aria-orientation", barre.classList.contains("mud-tabs-vertical") ? "vertical" : "horizontal");
    });
    document.querySelectorAll(".profil-tab-panel").forEach(function (onglet) {
        onglet.setAttribute("role", "tab");
        onglet.setAttribute("aria-label", onglet.textContent.trim());
        onglet.setAttribute("aria-selected", onglet.classList.contains("mud-tab-active"));
    });
};

/** Donne le focus à l'élément d'identifiant donné, ou au premier champ qu'il contient. */
window.focusElement = function (id) {
    var element = document.getElementById(id);
    if (!element) return;
    var champ = element.matches("input, textarea") ? element : element.querySelector("input, textarea");
    (champ || element).focus();
};

/** Pose aria-label sur la boîte de dialogue MudBlazor d'identifiant donné (à défaut, la dernière ouverte). */
window.setDialogAriaLabel = function (id, libelle) {
    var element = document.getElementById(id);
    var dialogue = element ? (element.closest(".mud-dialog") || element.querySelector(".mud-dialog") || element) : null;
    if (!dialogue) {
        var dialogues = document.querySelectorAll(".mud-dialog");
        dialogue = dialogues[dialogues.length - 1];
    }
    if (dialogue) dialogue.setAttribute("aria-label", libelle);
};

/** Copie le texte dans le presse-papiers. */
window.writeToClipboard = function (texte) {
    return navigator.clipboard.writeText(texte == null ? "" : texte);
};

/** Clique sur l'élément d'identifiant donné. */
window.clickOnElementById = function (id) {
    var element = document.getElementById(id);
    if (element) element.click();
};
