/*
 * Plain holder for a user's id, names and username; ToString puts each field on its own line, with
 * a blank line for a null field.
 */
using UnityEngine;
using System.Text;

public class UserInfo
{
    public string id;
    public string first_name;
    public string last_name;
    public string username;

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        builder.AppendLine(id);
        builder.AppendLine(first_name);
        builder.AppendLine(last_name);
        builder.AppendLine(username);

        return builder.ToString();
    }
}
