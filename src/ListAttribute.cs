/*
 * Property attribute carrying four display flags for list fields, all true by default.
 */
using UnityEngine;

public class ListAttribute : PropertyAttribute
{
    public bool showButtons = true;
    public bool showSize = true;
    public bool showListLabel = true;
    public bool showElementLabels = true;
}
