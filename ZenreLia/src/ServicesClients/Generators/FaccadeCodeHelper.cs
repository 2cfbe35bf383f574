/*
 * Builds, with CodeDom, a facade class around a generated WCF service client. For each public
 * method of the client declaration, it emits a public method of the same name whose body is a raw
 * C# snippet. That snippet picks a binding and an endpoint address, creates a fresh client for the
 * call, logs and times the call, reports it to ClientsProfiler, and closes or aborts the channel
 * in a finally block. On Silverlight the call goes through the client's Begin/End pair, and the
 * client's own Begin/End and Open/Close async methods are skipped so they are not wrapped again.
 * CreateFaccadeTypeDeclaration drives the loop, CreateFaccadeMethod builds each body, and
 * BuildInvokation builds the call text.
 */
using System;
using System.CodeDom;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using TorveNor;

namespace ZenreLia.ServicesClients.Generators
{
    internal static class FaccadeCodeHelper
    {
        /// <summary>
        /// Returns a new declaration and only reads clientTypeDecl. ns plus clientTypeDecl.Name
        /// becomes the fully qualified type that every generated method instantiates, so ns must be
        /// the namespace the client class is emitted into.
        /// </summary>
        public static CodeTypeDeclaration CreateFaccadeTypeDeclaration(string ns, string serviceName, CodeTypeReference contractTypeRef, CodeTypeDeclaration clientTypeDecl, string serviceClientFactoryFullName, string faccadeClassName, bool isSilverlight)
        {
            CodeTypeDeclaration typeDecl = new CodeTypeDeclaration(faccadeClassName);

            CodeMemberField fieldLog = new CodeMemberField("TorveNor.Log", "log");
            // The class name is pasted inside a string literal in a snippet, so it is emitted
            // verbatim; for example, "OrdersFaccade" produces a Log constructed with
            // "OrdersFaccade".
            fieldLog.InitExpression = new CodeSnippetExpression(string.Format(@"new TorveNor.Log(""{0}"")", faccadeClassName)); 
            typeDecl.Members.Add(fieldLog);

            // url
            CodeMemberField urlField = new CodeMemberField(typeof(string), "url");    
            // Url and Binding are plain get/set wrappers over their fields. The generated bodies
            // read them on every call and fall back to the factory's BaseUrl or Binding when they
            // are null, so they only need setting to override the defaults.
            CodeMemberProperty urlProperty = new CodeMemberProperty();
            urlProperty.Attributes = MemberAttributes.Public;
            urlProperty.Name = "Url";
            urlProperty.Type = new CodeTypeReference(typeof(string));

            urlProperty.HasGet = true;
            urlProperty.HasSet = true;
            urlProperty.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "url")));
            urlProperty.SetStatements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "url"), new CodePropertySetValueReferenceExpression()));

            typeDecl.Members.Add(urlField);
            typeDecl.Members.Add(urlProperty);
            // url

            // binding
            CodeMemberField bindingField = new CodeMemberField(typeof(Binding), "binding");
            CodeMemberProperty bindingProperty = new CodeMemberProperty();
            bindingProperty.Attributes = MemberAttributes.Public;
            bindingProperty.Name = "Binding";
            bindingProperty.Type = new CodeTypeReference(typeof(Binding));
 
            bindingProperty.HasGet = true;
            bindingProperty.HasSet = true;
            bindingProperty.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "binding")));
            bindingProperty.SetStatements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "binding"), new CodePropertySetValueReferenceExpression()));

            typeDecl.Members.Add(bindingField);
            typeDecl.Members.Add(bindingProperty);
          

            // binding


           
            foreach (CodeTypeMember member in clientTypeDecl.Members)
            {

                //   ' Only public members are considered
                if ((member.Attributes & MemberAttributes.Public) != MemberAttributes.Public) continue;
                // CodeConstructor derives from CodeMemberMethod, so the constructor check below is
                // still needed after this one to keep client constructors out.
                if (!typeof(CodeMemberMethod).IsInstanceOfType(member)) continue;
                if (typeof(CodeConstructor).IsInstanceOfType(member)) continue;
                CodeMemberMethod methodDecl = member as CodeMemberMethod ;

                // The generated body calls client.BeginX and client.EndX for each method X kept
                // here, so after these exclusions every remaining name must have such a pair on
                // the contract type.
                if(isSilverlight){
                 // ' This will exclude the BeginXXX, EndXXX service methods

                    if (methodDecl.ReturnType != null && methodDecl.ReturnType.BaseType == typeof(IAsyncResult).FullName)
                        continue;

                    // ' Ignore the method if its first argument is asynchronous.

                    if (methodDecl.Parameters.Count > 0 && methodDecl.Parameters[0].Type.BaseType == typeof(IAsyncResult).FullName)
                        continue;

                    // ' OpenAsync and CloseAsync are Service client Async methods and will 
                    // ' otherwise be enumerated as facade methods.

                    if (methodDecl.Name == "OpenAsync" || methodDecl.Name == "CloseAsync")
                        continue;
                }
                // ' Add method to the facade class
                typeDecl.Members.Add(CreateFaccadeMethod(ns+"."+clientTypeDecl.Name, serviceName, methodDecl, contractTypeRef.BaseType, serviceClientFactoryFullName, isSilverlight));
            }

            return typeDecl;
        }

        /// <summary>
        /// Copies the name, return type and parameters of the client method, so the facade has the
        /// same signature and callers can switch between the client and the facade.
        /// </summary>
        private static CodeMemberMethod CreateFaccadeMethod(string wcfClientTypeName, string serviceName, CodeMemberMethod method, string contractTypeName, string serviceClientFactoryFullName, bool isSilverlight)
        {
            CodeMemberMethod methodDecl = new CodeMemberMethod();

            methodDecl.Attributes = MemberAttributes.Public ;
            methodDecl.Name = method.Name;
            methodDecl.ReturnType = method.ReturnType;

            methodDecl.Parameters.AddRange(method.Parameters);
         
            string coreInvoke;
            if (isSilverlight)
            {
                // The Begin call gets null for callback and state, and its IAsyncResult goes
                // straight to the matching End call. For GetOrder(int id) returning Order this
                // yields "IAsyncResult result = client.BeginGetOrder(id,null, null);" followed by
                // "return client.EndGetOrder(result);".
                coreInvoke = string.Format("IAsyncResult result = client.Begin{0};", BuildInvokation(method,true))+Environment.NewLine;
                if (method.ReturnType != null && method.ReturnType.BaseType != typeof(void).FullName)
                    coreInvoke += string.Format("return client.End{0}(result);", method.Name);
                else
                    coreInvoke += string.Format("client.End{0}(result);", method.Name); 
            }else{
                // A null return type is handled like void here, so no return is emitted.
                // GetOrder(id) becomes "return client.GetOrder(id);", and a void Ping() becomes
                // "client.Ping();".
                coreInvoke = string.Format("client.{0};",BuildInvokation(method,false)); 
                if (method.ReturnType != null && method.ReturnType.BaseType != typeof(void).FullName)
                    coreInvoke = "return "+ coreInvoke;
            }
            
            // The snippet declares the client as the contract type and constructs the WCF client
            // type with (Binding, EndpointAddress), so that type must implement the contract and
            // have such a constructor. It also uses EndpointAddress, DateTime and Math
            // unqualified, so the emitted file needs using directives for System and
            // System.ServiceModel. The service name has invalid characters stripped before being
            // appended to BaseUrl. The catch logs and rethrows with a bare throw so callers still
            // see the original exception. The finally logs elapsed seconds rounded to two decimals
            // and marks the profiler call done. It aborts a faulted channel, and otherwise closes
            // it, falling back to Abort if Close throws.
            string methodBody = string.Format(@"string callid = ClientsProfiler.CreateApiCall(""{0}"",""{1}"");",contractTypeName,method.Name)+Environment.NewLine+
                @"System.ServiceModel.Channels.Binding binding;" + Environment.NewLine +
                @"if (this.Binding == null)" + Environment.NewLine +
                @"  binding = " + serviceClientFactoryFullName + ".Binding;" + Environment.NewLine +
                @"else" + Environment.NewLine +
                @"  binding = this.Binding;" + Environment.NewLine +
                @"string serviceUrl;" + Environment.NewLine +
                @"if (this.Url == null)" + Environment.NewLine +
                @"  serviceUrl = " + serviceClientFactoryFullName + ".BaseUrl + \"" + StringUtils.StripInvalidCharactersFromLanguageName(serviceName) + "\";" + Environment.NewLine +
                @"else" + Environment.NewLine +
                @"  serviceUrl = this.Url;" + Environment.NewLine +
                contractTypeName + " client = new " + wcfClientTypeName + "(binding, new EndpointAddress(serviceUrl));" + Environment.NewLine +
                @"    DateTime start = DateTime.Now;" + Environment.NewLine +
                @"try{" + Environment.NewLine +
                string.Format(@"    log.LogDebug(null, ""[CLIENT] [{0}] calling"");",method.Name)+Environment.NewLine +
                @"ClientsProfiler.CallingApi(callid);" + Environment.NewLine +
                string.Format("    {0}",coreInvoke)+Environment.NewLine +
                @"}catch(Exception ex){" + Environment.NewLine +
                string.Format(@"    log.LogError(null, ex, ""[CLIENT] [{0}] error calling"");",method.Name) + Environment.NewLine +
                @"    throw;" + Environment.NewLine +
                @"} finally {" + Environment.NewLine +
                string.Format(@"    log.LogDebug(null, ""[CLIENT] [{0}] [END] : ""+Math.Round((DateTime.Now-start).TotalSeconds, 2)+""s"");", method.Name) + Environment.NewLine +
                @"ClientsProfiler.Done(callid);"+Environment.NewLine+
                @"    System.ServiceModel.ICommunicationObject commObj = client as System.ServiceModel.ICommunicationObject;" + Environment.NewLine +
                @"    if (commObj != null) {" + Environment.NewLine +
                @"        if (commObj.State == System.ServiceModel.CommunicationState.Faulted) commObj.Abort();" + Environment.NewLine +
                @"        else { try { commObj.Close(); } catch { commObj.Abort(); } }" + Environment.NewLine +
                @"    }" + Environment.NewLine +
                @"}" + Environment.NewLine
                ;

            // The whole body is one snippet statement, so CodeDom does not check it; it only
            // compiles when emitted as C#.
            methodDecl.Statements.Add(new CodeSnippetStatement(methodBody));

            return methodDecl;
        }

        /// <summary>
        /// The names are written as they appear in the declaration, with no types. Outside
        /// Silverlight the trailing comma is removed only when there are parameters, so an empty
        /// list gives "Name()". On Silverlight the comma is kept before the two nulls, so no
        /// parameters give "Name(null, null)" and one parameter a gives "Name(a,null, null)".
        /// </summary>
        private static string BuildInvokation(CodeMemberMethod method, bool isSilverlight)
        {
            System.Text.StringBuilder parms = new System.Text.StringBuilder();
            parms.AppendFormat("{0}(", method.Name);

            foreach (CodeParameterDeclarationExpression parameterDecl in method.Parameters)
            {
                parms.AppendFormat("{0},", parameterDecl.Name);
            }

            if (isSilverlight)
                parms.Append("null, null)");
            else
            {
                if (method.Parameters.Count > 0)
                    parms.Remove(parms.Length - 1, 1);

                parms.Append(")");
            }

            return parms.ToString();
        }
    }
}
