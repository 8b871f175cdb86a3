// Starts the game's scripts against the PlayFab stand-in and keeps them running until Enter.

new Scene(Directory.CreateDirectory("persistent").FullName);
Console.WriteLine("Running. Press Enter to stop.");
Console.ReadLine();
