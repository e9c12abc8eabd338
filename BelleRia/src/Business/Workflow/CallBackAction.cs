/*
 * Serializable base for callbacks held by ActionContainer. Subclasses implement Execute, which
 * takes a status string.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace BelleRia.Business.Workflow
{
    [Serializable()]
    public abstract class CallBackAction
    {
         public abstract void Execute(string Status);
    }
}
