/*
 * Stores and reads values as JSON in the user host variable service, under keys scoped to one
 * document's file. The same key name therefore keeps a separate value for each document.
 */
namespace Seldavio.UI.Wpf.ReadModel;

using System; 

using Seldavio.Toolbox.Serialization; 
using Seldavio.Services;
using Seldavio.Document.Model;

public sealed class DocumentBoundVariableWrapper
{
    private readonly SeldavioDocument.DocumentHandle documentHandle;
    private readonly IUserHostVariableService variableService;

    public DocumentBoundVariableWrapper(SeldavioDocument.DocumentHandle documentHandle, IUserHostVariableService variableService)
    {
        this.documentHandle = documentHandle;
        this.variableService = variableService; 
    }
    
    private string GetHandleBoundKey(string key)
    {
        // Upper-casing the full file name makes the scoping ignore case. For example, key "Zoom"
        // for a file named doc.sel becomes "DOC.SEL:Zoom", so it reads the same value for
        // "Doc.sel".
        return documentHandle.FileHandle.FullFileName.ToUpper() + ":" + key;
    }
    
    public T GetObjectOrDefault<T>(string key, Func<T> defaultValue)
    {
        key = GetHandleBoundKey(key);
     
        var result = variableService.Get(key);
        if (result.Success)
        {
            return JSon.FromJson<T>(result.Value);

        }
            
        // The default factory runs only when the lookup fails, and its result is not written back
        // to the service.
        return defaultValue();
    }
        
    public void SetObject<T>(string key, T value)
    {
        key = GetHandleBoundKey(key);
        variableService.Set(key, JSon.ToJson(value)); 
    }
}
