/*
 * Builds the default table of per-field rules for Job properties, keyed by delivery note type.
 * InvisiblePropertyBehaviorCollection holds a list of InvisiblePropertyBehavior entries. Each
 * entry pairs a DeliveryNoteTypeFlag mask with items that name a Job property and a
 * PropertyBehaviorType such as InVisibleField, InVisibleWhenEmpty or MandatoryField. Masks can
 * combine several flags, and one note type can sit in several entries, so the items for one type
 * are spread over every entry whose mask includes it; a Gravel note, for example, falls in the
 * second, third and fifth entries. CreateDefault builds a new table on each call, while
 * InvisiblePropertyBehavior.CreateDefaultBehavior yields a single entry covering six types with no
 * items.
 */
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Enums;
using Serilog;
using System.Collections.Generic;

namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// A plain container rather than an IAppBehaviour; its default comes from the static
    /// CreateDefault instead of an instance method.
    /// </summary>
    public class InvisiblePropertyBehaviorCollection
    {
        public InvisiblePropertyBehaviorCollection()
        {
            // CreateDefault's nested initializer adds to this list instead of assigning a new one,
            // so without this line building the default would throw NullReferenceException.
            PropertyBehaviors = new List<InvisiblePropertyBehavior>();
        }

        /// <summary>
        /// The public setter can replace the list after construction, including with null.
        /// </summary>
        public List<InvisiblePropertyBehavior> PropertyBehaviors { get; set; }

        /// <summary>
        /// Returns a new object on every call, so a caller that edits its copy leaves later
        /// defaults untouched. The table has seven entries; REGIEBON_VERBUND falls in none of them,
        /// so this table names no property for that type.
        /// </summary>
        public static InvisiblePropertyBehaviorCollection CreateDefault()
        {
            // The PropertyBehaviors = { ... } form calls Add on the existing list once per entry,
            // in the order written.
            return new InvisiblePropertyBehaviorCollection
            {
                PropertyBehaviors =
                {
                    new InvisiblePropertyBehavior
                    {
                        // Concrete-only entry. It hides the four weighing fields, pump jib length,
                        // both order site times and vehicle type, and hides UFICode only when it
                        // has no value. PumpDeliveredJibLength shows up again in the next entry,
                        // whose mask also includes Concrete, so a Concrete note is covered by that
                        // item twice.
                        DeliveryNoteTypes =
                        DeliveryNoteTypeFlag.Concrete,
                         PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                         {
                            new InvisiblePropertyBehaviorItem
                            {
                                // nameof yields the bare member name, here "Nettoweight", and
                                // fails to compile if Job has no such member, so these strings
                                // cannot drift from Job's property names.
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Nettoweight)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.WeighingreferenceNo)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Bruttoweight)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Taraweight)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.PumpDeliveredJibLength)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleWhenEmpty,
                                PropertyName = nameof(Job.UFICode)
                            },
                             new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.OrderConstructionSiteTime)
                            },
                              new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.OrderConstructionSiteTimeEnd)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.VehicleTypeNo)
                            },
                         }
                    },
                     new InvisiblePropertyBehavior
                    {
                        DeliveryNoteTypes = (DeliveryNoteTypeFlag.Concrete
                                                |DeliveryNoteTypeFlag.Gravel
                                                |DeliveryNoteTypeFlag.HourlyPaidTaskDelivery),
                         PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                         {
                            new InvisiblePropertyBehaviorItem
                            {
                                // The three flags are combined with bitwise OR, so this one item
                                // covers Concrete, Gravel and HourlyPaidTaskDelivery.
                                // REGIEBON_MATERIAL instead gets PumpDeliveredJibLength as
                                // InVisibleWhenEmpty from its own entry further down, and Silo
                                // gets no rule for it.
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.PumpDeliveredJibLength)
                            },
                         }
                    },
                    new InvisiblePropertyBehavior
                    {
                        DeliveryNoteTypes = (DeliveryNoteTypeFlag.Gravel |
                                                DeliveryNoteTypeFlag.REGIEBON_MATERIAL |
                                                DeliveryNoteTypeFlag.HourlyPaidTaskDelivery),
                        PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                        {
                            new InvisiblePropertyBehaviorItem
                            {
                                // Fourteen items are hidden for Gravel, REGIEBON_MATERIAL and
                                // HourlyPaidTaskDelivery. No entry whose mask includes Concrete
                                // names any of them except UFICode, which the Concrete entry hides
                                // only when empty. For REGIEBON_MATERIAL this list stacks with
                                // that type's own entry, so such a note is covered by both.
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.CompressionStrengthClass)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.ConsistenceClass)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.UpperAggregateSize)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.ChloridClass)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.ExtendedWorkabilityTimeInHour)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.WcOnDeliveryNote)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.StrengthDevelopment)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.ExposureClass)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.DensityClass)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.MoistureClass)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Cementtype)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.UFICode)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.AreaOfApplication)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Application)
                            }
                        }
                    },
                    new InvisiblePropertyBehavior
                    {
                        DeliveryNoteTypes = DeliveryNoteTypeFlag.REGIEBON_MATERIAL,
                        PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                        {
                            new InvisiblePropertyBehaviorItem
                            {
                                // REGIEBON_MATERIAL-only entry with thirteen items. Quantities,
                                // delivery type, weighing fields, order site times and vehicle
                                // type are hidden, and pump jib length is hidden only when empty.
                                // WaterAdjustment appears twice with the same InVisibleField type,
                                // so a pass over the items meets that rule twice.
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.DeliveryType)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.TotalDeliveredQuantity)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.TotalDeliveryQuantity)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                            BehaviorType = PropertyBehaviorType.InVisibleField,
                            PropertyName = nameof(Job.WaterAdjustment)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Nettoweight)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.WeighingreferenceNo)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Bruttoweight)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.Taraweight)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                            BehaviorType = PropertyBehaviorType.InVisibleField,
                            PropertyName = nameof(Job.WaterAdjustment)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleWhenEmpty,
                                PropertyName = nameof(Job.PumpDeliveredJibLength)
                            },
                             new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.OrderConstructionSiteTime)
                            },
                              new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.OrderConstructionSiteTimeEnd)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.VehicleTypeNo)
                            },
                        }
                    },
                    new InvisiblePropertyBehavior
                    {
                        DeliveryNoteTypes = DeliveryNoteTypeFlag.Gravel,
                        PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                        {
                            new InvisiblePropertyBehaviorItem
                            {
                                // Gravel also sits in the two combined entries above. A Gravel
                                // note is therefore covered by pump jib length, the fourteen items
                                // of the third entry, and these two order site times plus vehicle
                                // type.
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.OrderConstructionSiteTime)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.OrderConstructionSiteTimeEnd)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleField,
                                PropertyName = nameof(Job.VehicleTypeNo)
                            },
                        },
                    },

                    new InvisiblePropertyBehavior
                   {
                       DeliveryNoteTypes = DeliveryNoteTypeFlag.HourlyPaidTaskDelivery,
                       PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                       {
                           new InvisiblePropertyBehaviorItem
                           {
                               // The same three properties that the Concrete, REGIEBON_MATERIAL
                               // and Gravel entries hide are marked MandatoryField here, so the
                               // item type is not limited to visibility despite the class name.
                               // The remaining ten items hide delivery and production dates, plant
                               // name, delivery type, both quantities, water adjustment, first
                               // site time, cement and additives, and admixtures.
                               // HourlyPaidTaskDelivery also receives the items of the second and
                               // third entries.
                               BehaviorType = PropertyBehaviorType.MandatoryField,
                               PropertyName = nameof(Job.OrderConstructionSiteTime)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.MandatoryField,
                               PropertyName = nameof(Job.OrderConstructionSiteTimeEnd)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.MandatoryField,
                               PropertyName = nameof(Job.VehicleTypeNo)
                           },
                             new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.DeliveryDate)
                           },

                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.ProductionDateTime)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                           BehaviorType = PropertyBehaviorType.InVisibleField,
                           PropertyName = nameof(Job.PlantName)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.DeliveryType)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.TotalDeliveredQuantity)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.TotalDeliveryQuantity)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.WaterAdjustment)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.DayOrderOrderedFirstSiteTime)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.CementAndAdditives)
                           },
                           new InvisiblePropertyBehaviorItem
                           {
                               BehaviorType = PropertyBehaviorType.InVisibleField,
                               PropertyName = nameof(Job.Admixtures)
                           }
                       }
                   },
                    new InvisiblePropertyBehavior
                    {
                        DeliveryNoteTypes = DeliveryNoteTypeFlag.Silo,
                        PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>
                        {
                            new InvisiblePropertyBehaviorItem
                            {
                                // Silo appears in no other entry of this table, so these four
                                // hide-when-empty items are its whole default set.
                                BehaviorType = PropertyBehaviorType.InVisibleWhenEmpty,
                                PropertyName = nameof(Job.SiloNo)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleWhenEmpty,
                                PropertyName = nameof(Job.SiloName)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleWhenEmpty,
                                PropertyName = nameof(Job.SiloTypeName)
                            },
                            new InvisiblePropertyBehaviorItem
                            {
                                BehaviorType = PropertyBehaviorType.InVisibleWhenEmpty,
                                PropertyName = nameof(Job.SiloTransportAction)
                            }
                        }
                    }
                }
            };
        }
    }

    /// <summary>
    /// This behavior provides a list of property behaviors of the Job class for the given delivery note types
    /// </summary>
    public class InvisiblePropertyBehavior : IAppBehaviour<InvisiblePropertyBehavior>
    {
        /// <summary>
        /// Written only from CreateDefaultBehavior's object initializer, which can reach this
        /// private field because that initializer runs inside the class.
        /// </summary>
        private bool _IsDefaultBehaviour;

        public InvisiblePropertyBehavior()
        {
            // Starts every entry with an empty, non-null item list. CreateDefaultBehavior relies
            // on this because it sets no items.
            PropertyBehaviorItems = new List<InvisiblePropertyBehaviorItem>();
        }

        /// <summary>
        /// Values are combined with | so that one entry covers several note types, for example
        /// Concrete | Gravel | HourlyPaidTaskDelivery in the table above.
        /// </summary>
        public DeliveryNoteTypeFlag DeliveryNoteTypes { get; set; }

        /// <summary>
        /// Kept in insertion order; duplicates are not filtered out.
        /// </summary>
        public List<InvisiblePropertyBehaviorItem> PropertyBehaviorItems { get; set; }

        /// <summary>
        /// True only for an object built by CreateDefaultBehavior; the entries built by
        /// CreateDefault leave it false.
        /// </summary>
        public bool IsDefaultBehavior() => _IsDefaultBehaviour;

        /// <summary>
        /// Returns a fresh instance instead of changing the receiver, unlike
        /// AllowAttachmentBehavior and similar classes here that set their own fields and return
        /// this. The result covers six note types, REGIEBON_VERBUND included, and carries the empty
        /// item list from the constructor.
        /// </summary>
        public InvisiblePropertyBehavior CreateDefaultBehavior()
        {
            // The mask lists six flags; the table above uses the same types except
            // REGIEBON_VERBUND.
            return new InvisiblePropertyBehavior
            {
                _IsDefaultBehaviour = true,
                DeliveryNoteTypes = DeliveryNoteTypeFlag.Concrete
                    | DeliveryNoteTypeFlag.REGIEBON_VERBUND
                    | DeliveryNoteTypeFlag.Gravel
                    | DeliveryNoteTypeFlag.HourlyPaidTaskDelivery
                    | DeliveryNoteTypeFlag.REGIEBON_MATERIAL
                       | DeliveryNoteTypeFlag.Silo,
            };
        }
    }

    /// <summary>
    /// A bare name-and-type pair without the expression or pop-up text that PropertyBehaviorItem
    /// carries, and it has no default of its own.
    /// </summary>
    public class InvisiblePropertyBehaviorItem
    {
        /// <summary>
        /// Holds a Job member name as text, filled through nameof in the default table.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// InVisibleField, InVisibleWhenEmpty and MandatoryField are the values used in the default
        /// table.
        /// </summary>
        public PropertyBehaviorType BehaviorType { get; set; }
    }
}
