// Stand-in for the NativeShare plugin: sharing prints the subject and text.
using System;

public class NativeShare
{
    string subject = "";
    string text = "";

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share()
    {
        Console.WriteLine("[Share] " + subject + " | " + text);
    }
}
