// Stand-in du serveur (API web « socle web » et application V4) : point d'entrée.
Serveur.Hote.Creer(args).Run();
