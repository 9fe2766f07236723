// Stand-in du script des paquets tiers (PSC BrowserDetect) : informations du navigateur lues dans navigator.
window.externes = {
    navigateur: async function () {
        const n = navigator, ua = n.userAgent, d = n.userAgentData;
        const lire = re => (ua.match(re) || [])[1] || '';
        let nom = 'Inconnu', version = '';
        for (const [libelle, re] of [['Edge', /Edg\/([\d.]+)/], ['Opera', /OPR\/([\d.]+)/], ['Firefox', /Firefox\/([\d.]+)/],
            ['Chrome', /Chrom(?:e|ium)\/([\d.]+)/], ['Safari', /Version\/([\d.]+).*Safari/]]) {
            if (lire(re)) { nom = libelle; version = lire(re); break; }
        }
        let os = 'Inconnu', osVersion = '';
        if (/Windows NT/.test(ua)) { os = 'Windows'; osVersion = lire(/Windows NT ([\d.]+)/); }
        else if (/Android/.test(ua)) { os = 'Android'; osVersion = lire(/Android ([\d.]+)/); }
        else if (/iPhone|iPad|iPod/.test(ua)) { os = 'iOS'; osVersion = lire(/OS ([\d_]+)/).replace(/_/g, '.'); }
        else if (/Mac OS X/.test(ua)) { os = 'macOS'; osVersion = lire(/Mac OS X ([\d_.]+)/).replace(/_/g, '.'); }
        else if (/CrOS/.test(ua)) os = 'ChromeOS';
        else if (/Linux/.test(ua)) os = 'Linux';
        let architecture = /x86_64|x64|Win64|WOW64|amd64/i.test(ua) ? 'x86_64' : /arm64|aarch64/i.test(ua) ? 'arm_64' : /i[3-6]86/i.test(ua) ? 'x86' : '';
        if (d && d.getHighEntropyValues) {
            try {
                const h = await d.getHighEntropyValues(['architecture', 'bitness', 'platformVersion']);
                if (h.architecture) architecture = h.architecture + (h.bitness ? '_' + h.bitness : '');
                if (h.platformVersion) osVersion = h.platformVersion;
            } catch (e) { }
        }
        const tablette = /iPad|Tablet/i.test(ua) || (/Android/.test(ua) && !/Mobile/.test(ua));
        return {
            browserName: nom, browserVersion: version, osName: os, osVersion: osVersion, osArchitecture: architecture,
            platform: (d && d.platform) || n.platform, userAgent: ua, language: n.language,
            screenWidth: screen.width, screenHeight: screen.height, isMobile: !tablette && /Mobi|iPhone/i.test(ua), isTablet: tablette
        };
    }
};
