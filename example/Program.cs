/*
 * Reads commands until quit or end of input, printing the scene's view after each, failures
 * included.
 */
using System;

Scene scene = new Scene();
Console.WriteLine(scene.View());
string line;
while((line = Console.ReadLine()) != null && line != "quit")
    {
    try
        {
        scene.Do(line);
        }
    catch(Exception e)
        {
        Console.WriteLine("cannot do that here: " + e.Message);
        }
    Console.WriteLine(scene.View());
    }
