// Stand-in du JavaScript des bibliothèques partagées de l'éditeur : mesures du navigateur pour BrowserService.
window.socle = {
    /** Dimensions de la fenêtre. */
    dimensions: () => ({ largeur: window.innerWidth, hauteur: window.innerHeight }),
    /** Vrai sur tablette (agent utilisateur, ou iPad se déclarant Macintosh avec écran tactile). */
    estTablette: () => /iPad|Tablet|PlayBook|Silk|Android(?!.*Mobile)/i.test(navigator.userAgent)
        || (/Macintosh/.test(navigator.userAgent) && navigator.maxTouchPoints > 1),
    /** Écrit sur :root la hauteur disponible (fenêtre ou premier élément de la classe conteneur)
        moins la hauteur du premier élément de chaque classe listée et la marge (px). Hauteurs de mise en page :
        l'animation d'ouverture d'une boîte de dialogue (transformation) ne fausse pas la mesure. */
    hauteurCss: (classeConteneur, variable, classes, marge) => {
        const conteneur = classeConteneur ? document.getElementsByClassName(classeConteneur)[0] : null;
        if (classeConteneur && !conteneur) return;
        let hauteur = conteneur ? conteneur.offsetHeight : window.innerHeight;
        for (const classe of classes) {
            const element = (conteneur || document).getElementsByClassName(classe)[0];
            if (element) hauteur -= element.offsetHeight;
        }
        document.documentElement.style.setProperty(variable, Math.max(0, hauteur - marge) + 'px');
    }
};
