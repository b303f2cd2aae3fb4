/*
 * Empty ScriptableObject base with no fields.
 */
using UnityEngine;
public class TalkInfoBase : ScriptableObject {
    
}
