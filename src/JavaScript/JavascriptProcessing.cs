/*
 * Runs a script in a new Jint engine with host objects bound as the globals inObject0, inObject1
 * and so on. processJS binds as many objects as are passed, in order, while processJSVB6 always
 * binds all four, with null for any not given. Nothing is returned, and the engine's state is
 * dropped after each call.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using Jint;


namespace LordeVan.Utilities.JavaScript
{
	[Guid("8B5B52AC-132E-4B3C-8856-5DBE47CE6DDD")]
	[ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), DataContract]
		
	public class JavascriptProcessing: IJavascriptProcessing, IDisposable
	{

        public void processJS( string jsScript, params object[] inObjects)
        {
            Engine engine = new Engine();
            int index = 0;
            foreach (object inObject in inObjects)
            {
                engine.SetValue("inObject" + index.ToString(), inObject);
                index++;
            }

            // A script error is raised as an exception from Execute and reaches the caller.
            engine.Execute(jsScript);
        }

        public void processJSVB6(string jsScript, object inObject0 = null, object inObject1 = null, object inObject2 = null, object inObject3 = null)
        {
            Engine engine = new Engine();
            engine.SetValue("inObject0", inObject0);
            engine.SetValue("inObject1", inObject1);
            engine.SetValue("inObject2", inObject2);
            engine.SetValue("inObject3", inObject3);

            engine.Execute(jsScript);
        }


        public void Dispose()
        {
        }
    }
}
