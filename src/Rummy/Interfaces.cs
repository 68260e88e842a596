/*
 * Declares an empty class with no members or behaviour.
 */
using UnityEngine;

namespace Rummy
{
    public class Interfaces
    {        
    }
}
