/*
 * At pre-init boot, fills in the stored behavior type for rule and flow registrations that have
 * none. It fetches element registrations with no behavior_type, with component_registration_data
 * present, and flagged as flow or rule. For each one it deserializes the stored object graph into
 * a Flow or Rule and asks that object for its behavior. It then writes the behavior's full type
 * name back, naming only the behavior_type field. Failures are logged per element and that element
 * is skipped, so one bad row does not stop the rest.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer;
using System;
using System.Linq;
using ServerElementType = TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType;
using ServerElementRegistration = TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration;
using ObjectGraphSerializer = TorveNor.Design.ConfigurationStorage.ObjectGraphSerializer;

namespace RenroNix.BootInitializers
{
    public class PopulateMissingRuleFlowBehavior : IBootInitializable
    {
        public int Ordinal => 951;
        public InitializableHost[] Environments => new[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Populate Missing Rule/Flow Behavior";

        public void Initialize()
        {
            Log log = new Log("Populate Missing Behavior");
            ORM<ServerElementRegistration> dataStore = new ORM<ServerElementRegistration>();
            ServerElementRegistration[] elements = dataStore.Fetch(new WhereCondition[] {
                new FieldWhereCondition("behavior_type", QueryMatchType.IsNull, true),
                new FieldWhereCondition("component_registration_data", QueryMatchType.IsNull, false), // the data is held in the row
                new OrWhereSet(
                    new FieldWhereCondition("is_flow", QueryMatchType.Equals, true),
                    new FieldWhereCondition("is_rule", QueryMatchType.Equals, true))
            }, false, false);
            if (elements == null || elements.Length == 0)
                return;
            foreach (ServerElementRegistration elm in elements)
            {
                try
                {
                    // An element flagged as both flow and rule goes through both branches when the
                    // flow branch succeeds, and the rule's type name is stored last. A continue in
                    // the flow branch skips the rule branch too.
                    if (elm.ElementAttribute.Contains(ServerElementType.Flow))
                    {
                        Flow flow = null;
                        if (!elm.HasConfiguratonData)
                        {
                            log.Warn("no data in configuration element " + elm.Name);
                            continue;
                        }
                        // The default behavior never reaches the store, because a deserialization
                        // failure moves on to the next element. The stored type therefore always
                        // comes from GetFlowBehavior.
                        IFlowBehavior behavior = new DefaultFlowBehavior();
                        try
                        {
                            // The cast throws when the stored graph is not a Flow; the catch below
                            // logs that and skips the element.
                            flow = (Flow)ObjectGraphSerializer.Deserialize(elm.GetData(false), ReferenceUpdatePolicy.NeverUpdate);
                            behavior = flow.GetFlowBehavior();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex, "could not create flow for configuration element " + elm.Name);
                            continue;
                        }
                        // Only behavior_type is named in Store, so the other columns of the
                        // fetched row are not written back.
                        elm.BehaviorType = behavior.GetType().FullName;
                        dataStore.Store(elm, false, false, "behavior_type");
                    }
                    // Because HasConfiguratonData is part of this test, a rule element with no
                    // data skips this branch silently and logs no warning.
                    if (elm.ElementAttribute.Contains(ServerElementType.Rule) && elm.HasConfiguratonData)
                    {
                        Rule rule = null;
                        IRuleBehavior behavior = new DefaultRuleBehavior();
                        if (!elm.HasConfiguratonData)
                        {
                            new Log("Configuration Extensions").Warn("no data in configuration element " + elm.Name);
                            continue;
                        }
                        try
                        {
                            rule = (Rule)ObjectGraphSerializer.Deserialize(elm.GetData(false), ReferenceUpdatePolicy.NeverUpdate);
                            behavior = rule.GetRuleBehavior();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex, "could not create flow for configuration element " + elm.Name);
                            continue;
                        }
                        elm.BehaviorType = behavior.GetType().FullName;
                        dataStore.Store(elm, false, false, "behavior_type");
                    }
                }
                catch (Exception ex)
                {
                    // Catches errors outside the inner try blocks, such as a null behavior or a
                    // failing Store. The message logs the registration ID so the row can be found.
                    log.Error(ex, string.Format("Error while populating behavior type for '{0}', ID='{1}'", elm.Name, elm.ComponentRegistrationId));
                    continue;
                }
            }
        }
    }
}
