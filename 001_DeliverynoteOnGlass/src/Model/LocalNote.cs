/*
 * Stores one delivery note on the device as a row of the SQLite table "LocalNote". The server DTOs
 * are kept in JSON text columns and read back through properties that deserialize on first use and
 * cache the result. The static Create overloads build a row from each kind of source DTO. Most of
 * them round-trip the DTO through JSON into the shared list and detail DTOs, then stamp a
 * DeliveryNoteType that later drives display decisions. For a pump note the row also holds its
 * child concrete notes and a summary pump note. The quantity and percent properties split those
 * children by their site timestamps and measure them against CalculatedTotalQuantity. Because the
 * getters cache, code that rewrites ConcreteDeliveryNotesAsJson or DeliveryNoteDetailAsJson must
 * call the matching ReInitialize method before reading again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace DeliverynoteOnGlass.Model
{
    /// <summary>
    /// Members marked Ignore or IgnoreAttribute are computed and get no table column. JsonIgnore
    /// only keeps a member out of JSON, which matters because child notes are themselves stored as
    /// a serialized LocalNote list.
    /// </summary>
    [Table("LocalNote")]
    public class LocalNote : NotifyAbleBaseModel, INoteCalculation
    {
        /// <summary>
        /// Delivered quantity. For a pump note, the child notes whose discharge has begun are
        /// summed and compared with the summary's DeliveryQuantity, which counts as 0 when the
        /// summary is missing or not positive. The larger value is returned, rounded to two
        /// decimals: summary 20 with children 18 gives 20, and children 22 gives 22. Any other note
        /// counts its own quantity only once discharging has ended.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteDeliveryNotesDeliveredCalculation
        {
            get
            {
                if (IsPumpNote)
                {
                    var summaryNoteQuantity = ((double?)0);
                    
                    if (SummaryDeliveryNote?.DeliveryQuantity != null && SummaryDeliveryNote?.DeliveryQuantity > 0)
                    {
                        summaryNoteQuantity = SummaryDeliveryNote?.DeliveryQuantity;
                    }

                    // A child with a null discharge begin fails the lifted "> Zero" test, so it is
                    // left out of the sum.
                    var sumOfConcreteNotes = ConcreteDeliveryNotes.Any()
                        ? ConcreteDeliveryNotes.Where(x =>
                                x.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin > TimeSpan.Zero)
                            .Sum(x => x.DeliveryNoteDetail.DeliveryQuantity)
                        : 0;

                    // Equals on the two boxed double? values compares the numbers, so an exact
                    // match returns the child sum.
                    if (sumOfConcreteNotes != null && Equals(sumOfConcreteNotes, summaryNoteQuantity))
                    {
                        return (Math.Round((double) sumOfConcreteNotes, 2));
                    }

                    if (summaryNoteQuantity > sumOfConcreteNotes)
                    {
                        return (Math.Round((double) summaryNoteQuantity, 2));
                    }

                    return (Math.Round((double) sumOfConcreteNotes, 2));
                }
                else if (DeliveryNoteDetail.ConstructionSiteDischargingDateTimeEnd > TimeSpan.Zero)
                {
                    return DeliveryNoteDetail.DeliveryQuantity;
                }

                return 0;
            }
        }

        /// <summary>
        /// Installed quantity. For a pump note, a confirmed actual pumped quantity takes
        /// precedence: the flag must be set and the list DTO's DeliveryQuantity must be positive.
        /// Otherwise the children whose discharge has begun are summed. A non-pump note counts its
        /// own quantity as soon as discharging begins, earlier than the delivered calculation,
        /// which waits for the end.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteDeliveryNotesInstalledCalculation
        {
            get
            {
                if (IsPumpNote)
                {
                    
                    if (IsActualPumpedQuantityPressed && DeliveryNote.DeliveryQuantity>0 )
                    {
                        return DeliveryNote.DeliveryQuantity;
                    }

                    if (!ConcreteDeliveryNotes.Any())
                    {
                        return 0;
                    }

                    return ConcreteDeliveryNotes.Where(x => x.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin > TimeSpan.Zero).Sum(x => x.DeliveryNoteDetail.DeliveryQuantity);
                }

                if (DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin > TimeSpan.Zero)
                {
                    return DeliveryNoteDetail.DeliveryQuantity;
                }

                return 0;
            }
        }

        /// <summary>
        /// Arrival quantity covers notes that are on site but not yet discharging: the arrival time
        /// is positive and the discharge begin is missing or not positive. The explicit null test
        /// is needed because a lifted comparison with null is false for both "&lt;=" and "&gt;".
        /// With that test, a note is counted either here or in the installed sum, never in both.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteDeliveryNotesArrivalCalculation
        {
            get
            {
                if (IsPumpNote)
                {
                    if (!ConcreteDeliveryNotes.Any())
                    {
                        return 0;
                    }

                    return ConcreteDeliveryNotes
                        .Where(x => x.DeliveryNoteDetail.ConstructionSiteArrivalDateTime > TimeSpan.Zero && 
                                    (x.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin <=
                                     TimeSpan.Zero || x.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin == null))
                        .Sum(x => x.DeliveryNoteDetail.DeliveryQuantity);
                }

                if (DeliveryNoteDetail.ConstructionSiteArrivalDateTime > TimeSpan.Zero && 
                    (DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin <= TimeSpan.Zero || DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin == null))
                {
                    return DeliveryNoteDetail.DeliveryQuantity;
                }

                return 0;
            }
        }

        /// <summary>
        /// Installed percent for pump notes. The base is CalculatedTotalQuantity, raised to the
        /// summary's DeliveryQuantity when that is positive and larger. With a base of 40 and 10
        /// installed, 100 / 40 = 2.5 per unit, and 2.5 * 10 = 25. Other notes return 0.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesInstalledPercent
        {
            get
            {
                if (IsPumpNote)
                {
                    var concreteDeliveryNotesInstalledAmount = ConcreteNotesInstalledQuantity;


                    if (SummaryDeliveryNote?.DeliveryQuantity != null && SummaryDeliveryNote?.DeliveryQuantity > 0)
                    {
                        var calculatedTotal = CalculatedTotalQuantity;

                        // A null calculated total is not "less than" anything, so it stays null
                        // and the lifted arithmetic below yields null.
                        if (calculatedTotal < SummaryDeliveryNote?.DeliveryQuantity)
                        {
                            calculatedTotal = SummaryDeliveryNote?.DeliveryQuantity;
                        }

                        var onePercentInstalled = 100 / calculatedTotal;

                        return onePercentInstalled * concreteDeliveryNotesInstalledAmount;
                    }

                    var onePercent = 100 / CalculatedTotalQuantity;

                    return onePercent * concreteDeliveryNotesInstalledAmount;
                }

                return 0;
            }
        }

        /// <summary>
        /// Only pump notes get a value here, so a non-pump note reports 0 even though the installed
        /// calculation would return its own quantity.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesInstalledQuantity
        {
            get
            {
                if (IsPumpNote)
                {
                    return ConcreteDeliveryNotesInstalledCalculation;
                }

                return 0;
            }
        }

        /// <summary>
        /// Uses the same base rule as the installed percent. With a base of 40 and 6 arrived, the
        /// result is 2.5 * 6 = 15.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesArrivedPercent
        {
            get
            {
                if (IsPumpNote)
                {
                    var concreteDeliveryNotesArrivedAmount = ConcreteNotesArrivedQuantity;


                    if (SummaryDeliveryNote?.DeliveryQuantity != null && SummaryDeliveryNote?.DeliveryQuantity > 0)
                    {
                        var calculatedTotal = CalculatedTotalQuantity;

                        if (calculatedTotal < SummaryDeliveryNote?.DeliveryQuantity)
                        {
                            calculatedTotal = SummaryDeliveryNote?.DeliveryQuantity;
                        }

                        var onePercentInstalled = 100 / calculatedTotal;

                        return onePercentInstalled * concreteDeliveryNotesArrivedAmount;
                    }

                    var onePercent = 100 / CalculatedTotalQuantity;

                    return onePercent * concreteDeliveryNotesArrivedAmount;
                }

                return 0;
            }
        }

        [IgnoreAttribute]
        public double? ConcreteNotesArrivedQuantity
        {
            get
            {
                if (IsPumpNote)
                {
                    return ConcreteDeliveryNotesArrivalCalculation;
                }

                return 0;
            }
        }

        /// <summary>
        /// Divides by CalculatedTotalQuantity alone, without the summary adjustment used by the
        /// installed and arrived percents. The percents can therefore use different bases when the
        /// summary's DeliveryQuantity is larger.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesProducedPercent
        {
            get
            {
                if (IsPumpNote)
                {
                    var produced = ConcreteNotesProducedQuantity;

                    var onePercent = 100 / CalculatedTotalQuantity;

                    return onePercent * produced;
                }

                return 0;
            }
        }

        /// <summary>
        /// Produced quantity is the child-note total minus installed minus arrived, which is
        /// quantity neither discharging nor waiting on site. For example, 30 - 12 - 8 = 10. The
        /// result is rounded to two decimals only when the summary has a positive DeliveryQuantity.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesProducedQuantity
        {
            get
            {
                if (IsPumpNote)
                {
                    if (SummaryDeliveryNote?.DeliveryQuantity != null && SummaryDeliveryNote?.DeliveryQuantity > 0)
                    {
                        var sumProduced =
                            ConcreteDeliveryNotesQuantity -
                            ConcreteDeliveryNotesInstalledCalculation;

                        var missingFromRound = sumProduced - ConcreteDeliveryNotesArrivalCalculation;

                        return Math.Round((double)missingFromRound, 2);
                    }
                    
                    var calc = ConcreteDeliveryNotesQuantity -
                               ConcreteDeliveryNotesInstalledCalculation;

                    return calc - ConcreteDeliveryNotesArrivalCalculation;

                }

                return 0;
            }
        }

        /// <summary>
        /// Missing quantity is scaled by the same base as produced. For example, 10 missing out of
        /// 40 gives 25.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesMissingPercent
        {
            get
            {
                if (IsPumpNote)
                {
                   
                    var onePercent = 100 / CalculatedTotalQuantity;

                    return onePercent * ConcreteNotesMissingQuantity;
                }

                return 0;
            }
        }

        /// <summary>
        /// Missing quantity is the total minus the child-note sum, floored at 0. A total of 40 with
        /// children of 30 gives 10, and children above the total give 0. When the total is null,
        /// the produced quantity is returned instead.
        /// </summary>
        [IgnoreAttribute]
        public double? ConcreteNotesMissingQuantity
        {
            get
            {
                if (IsPumpNote)
                {
                    if (CalculatedTotalQuantity is null)
                    {
                        return ConcreteNotesProducedQuantity;
                    }
                    if (CalculatedTotalQuantity < ConcreteDeliveryNotesQuantity)
                    {
                      // In this branch the total is below the child sum, so the difference is
                      // negative and the check below returns 0.
                      var missingAmount = CalculatedTotalQuantity - ConcreteDeliveryNotesQuantity;

                      if (missingAmount<=0)
                      {
                          return (0);
                      }
                        return Math.Round( (double)missingAmount,2);
                    }

                    return CalculatedTotalQuantity - ConcreteDeliveryNotesQuantity;
                    
                }

                return 0;
            }
        }

        /// <summary>
        /// Base quantity for the pump percents. It is the summary's TotalDeliveryQuantity when that
        /// is positive; otherwise, and also when there is no summary, it is the sum of all child
        /// notes. For example, a summary total of 0 with children of 30 gives 30. Non-pump notes
        /// return 0.
        /// </summary>
        [IgnoreAttribute]
        public double? CalculatedTotalQuantity
        {
            get
            {
                if (IsPumpNote)
                {

                    if (SummaryDeliveryNote is null)
                    {
                        return ConcreteDeliveryNotesQuantity;
                    }

                    var newTotalQuantity = SummaryDeliveryNote?.TotalDeliveryQuantity ?? 0;

                    return newTotalQuantity <= 0 ? ConcreteDeliveryNotesQuantity : newTotalQuantity;



                }

                return 0;
            }
        }

        public static LocalNote CreateSkip(string mailAddress, HourlyPaidTaskDto hourlyPaidTaskDto)
        {
            // The task is serialized and then deserialized into the list and detail DTOs, so
            // properties whose names match are copied. By default Newtonsoft skips JSON members
            // that the target type lacks. Apart from the Skip type, this matches the hourly-task
            // Create overload.
            var serializedNote = JsonConvert.SerializeObject(hourlyPaidTaskDto);
            var note = JsonConvert.DeserializeObject<DeliveryNoteListDto>(serializedNote);
            var noteDetail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(serializedNote);

            //Set Filter
            note.DeliveryNoteType = DeliveryNoteType.Skip;

            // The signature statuses and quantity are set straight from the source DTO, so the
            // detail carries them whatever the name-based round trip produced.
            noteDetail.OperatorSignatureStatus = hourlyPaidTaskDto.OperatorSignatureStatus;
            noteDetail.DriverSignatureStatus = hourlyPaidTaskDto.DriverSignatureStatus;
            noteDetail.CustomerSignatureStatus = hourlyPaidTaskDto.CustomerSignatureStatus;
            noteDetail.DeliveryQuantity = hourlyPaidTaskDto.DeliveryQuantity;

            // The raw task JSON is kept so HourlyPaidTaskNote can read it back. Updated is stamped
            // with local time.
            var localNote = new LocalNote
            {
                Id = hourlyPaidTaskDto.Id,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(noteDetail),
                HourlyPaidTaskAsJson = serializedNote,
                Updated = DateTime.Now,
                DayOrderNo = hourlyPaidTaskDto.DayOrderNo
            };

            return localNote;
        }

        /// <summary>
        /// The HourlyPaidTaskDelivery type set here is what OrderedTimeSpan,
        /// VehicleIdentificationNumber and ShowOperatorSignatureInHeader check for.
        /// </summary>
        public static LocalNote Create(string mailAddress, HourlyPaidTaskDto hourlyPaidTaskDto)
        {
            var serializedNote = JsonConvert.SerializeObject(hourlyPaidTaskDto);
            var note = JsonConvert.DeserializeObject<DeliveryNoteListDto>(serializedNote);
            var noteDetail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(serializedNote);

            //Set Filter
            note.DeliveryNoteType = DeliveryNoteType.HourlyPaidTaskDelivery;

            noteDetail.OperatorSignatureStatus = hourlyPaidTaskDto.OperatorSignatureStatus;
            noteDetail.DriverSignatureStatus = hourlyPaidTaskDto.DriverSignatureStatus;
            noteDetail.CustomerSignatureStatus = hourlyPaidTaskDto.CustomerSignatureStatus;
            noteDetail.DeliveryQuantity = hourlyPaidTaskDto.DeliveryQuantity;

            var localNote = new LocalNote
            {
                Id = hourlyPaidTaskDto.Id,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(noteDetail),
                HourlyPaidTaskAsJson = serializedNote,
                Updated = DateTime.Now,
                DayOrderNo = hourlyPaidTaskDto.DayOrderNo
            };

            return localNote;
        }

        /// <summary>
        /// The type is Gravel. DeliveryQuantity is not set explicitly, so the detail quantity comes
        /// only from name matching in the round trip.
        /// </summary>
        public static LocalNote Create(string mailAddress, BulkMaterialNoteDto bulkMaterialNote)
        {
            var serializedNote = JsonConvert.SerializeObject(bulkMaterialNote);
            var note = JsonConvert.DeserializeObject<DeliveryNoteListDto>(serializedNote);
            var noteDetail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(serializedNote);

            //Set Filter
            note.DeliveryNoteType = DeliveryNoteType.Gravel;

            noteDetail.OperatorSignatureStatus = bulkMaterialNote.OperatorSignatureStatus;
            noteDetail.DriverSignatureStatus = bulkMaterialNote.DriverSignatureStatus;
            noteDetail.CustomerSignatureStatus = bulkMaterialNote.CustomerSignatureStatus;

            var localNote = new LocalNote
            {
                Id = bulkMaterialNote.Id,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(noteDetail),
                BulkMaterialNoteAsJson = serializedNote,
                Updated = DateTime.Now,
                DayOrderNo = bulkMaterialNote.DayOrderNo
            };

            return localNote;
        }

        /// <summary>
        /// The type is Mortar. Its JSON goes into BulkMaterialNoteAsJson, so BulkMaterialNote later
        /// reads the mortar JSON as a BulkMaterialNoteDto.
        /// </summary>
        public static LocalNote Create(string mailAddress, DeliveryNoteRootDto mortarNote)
        {
            var serializedNote = JsonConvert.SerializeObject(mortarNote);
            var note = JsonConvert.DeserializeObject<DeliveryNoteListDto>(serializedNote);
            var noteDetail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(serializedNote);

            //Set Filter
            note.DeliveryNoteType = DeliveryNoteType.Mortar;

            noteDetail.OperatorSignatureStatus = mortarNote.OperatorSignatureStatus;
            noteDetail.DriverSignatureStatus = mortarNote.DriverSignatureStatus;
            noteDetail.CustomerSignatureStatus = mortarNote.CustomerSignatureStatus;

            var localNote = new LocalNote
            {
                Id = mortarNote.Id,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(noteDetail),
                BulkMaterialNoteAsJson = serializedNote,
                Updated = DateTime.Now,
                DayOrderNo = mortarNote.DayOrderNo
            };

            return localNote;
        }

        /// <summary>
        /// Concrete notes take ready-made list and detail DTOs, with no round trip and no type
        /// change. The signature statuses are written into the caller's detailInformation object.
        /// Without child notes, ConcreteDeliveryNotesAsJson stays null and ConcreteDeliveryNotes
        /// yields an empty list.
        /// </summary>
        public static LocalNote Create(string mailAddress, DeliveryNoteListDto note,
            DeliveryNoteDetailDto detailInformation, List<LocalNote> deliveryNotes = null)
        {
            detailInformation.OperatorSignatureStatus = note.OperatorSignatureStatus;
            detailInformation.DriverSignatureStatus = note.DriverSignatureStatus;
            detailInformation.CustomerSignatureStatus = note.CustomerSignatureStatus;

            if (deliveryNotes is null)
            {
                var concreteNote = new LocalNote
                {
                    Id = note.Id,
                    Email = mailAddress,
                    IsMarkedAsDone = note.IsMarkedAsDone,
                    DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                    DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(detailInformation),
                     
                    Updated = DateTime.Now
                };

                return concreteNote;
            }

            var localNote = new LocalNote
            {
                Id = note.Id,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(detailInformation),
                ConcreteDeliveryNotesAsJson = JsonConvert.SerializeObject(deliveryNotes),
                Updated = DateTime.Now
            };

            return localNote;
        }

        /// <summary>
        /// IsPumpNote = true switches on every pump branch of the quantity properties. The Pump
        /// type is written into the caller's note object before it is serialized. Children are
        /// stored as a serialized LocalNote list and the summary as its own JSON.
        /// </summary>
        public static LocalNote Create(string mailAddress, DeliveryNoteListDto note,
            PumpDeliveryNoteDto summaryDeliveryNoteDetail, DeliveryNoteDetailDto detailInformation,
            List<LocalNote> deliveryNotes)
        {
            detailInformation.OperatorSignatureStatus = note.OperatorSignatureStatus;
            detailInformation.DriverSignatureStatus = note.DriverSignatureStatus;
            detailInformation.CustomerSignatureStatus = note.CustomerSignatureStatus;
            
            note.DeliveryNoteType = DeliveryNoteType.Pump;

            var localNote = new LocalNote
            {
                Id = note.Id,
                IsPumpNote = true,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(detailInformation),
                ConcreteDeliveryNotesAsJson = JsonConvert.SerializeObject(deliveryNotes),
                SummaryNoteAsJson = JsonConvert.SerializeObject(summaryDeliveryNoteDetail),
                Updated = DateTime.Now
            };

            return localNote;
        }

        /// <summary>
        /// The type is Silo, and the raw JSON is kept in SiloNoteAsJson for SiloNote to read.
        /// </summary>
        public static LocalNote Create(string mailAddress, SiloNoteDto siloNoteDto)
        {
            var serializedNote = JsonConvert.SerializeObject(siloNoteDto);
            var note = JsonConvert.DeserializeObject<DeliveryNoteListDto>(serializedNote);
            var noteDetail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(serializedNote);

            //Set Filter
            note.DeliveryNoteType = DeliveryNoteType.Silo;

            noteDetail.OperatorSignatureStatus = siloNoteDto.OperatorSignatureStatus;
            noteDetail.DriverSignatureStatus = siloNoteDto.DriverSignatureStatus;
            noteDetail.CustomerSignatureStatus = siloNoteDto.CustomerSignatureStatus;

            var localNote = new LocalNote
            {
                Id = siloNoteDto.Id,
                Email = mailAddress,
                IsMarkedAsDone = note.IsMarkedAsDone,
                DeliveryNoteAsJson = JsonConvert.SerializeObject(note),
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(noteDetail),
                SiloNoteAsJson = serializedNote,
                Updated = DateTime.Now,
                DayOrderNo = siloNoteDto.DayOrderNo
            };

            return localNote;
        }


        /// <summary>
        /// Every factory copies Id from the source DTO, so building twice from the same DTO yields
        /// the same primary key. The factories shown do not set BackendId.
        /// </summary>
        [PrimaryKey] public int Id { get; set; }
        public int BackendId { get; set; }
        public bool IsPumpNote { get; set; }

        public string Email { get; set; }
        /// <summary>
        /// These JSON columns are what is persisted. The object-typed properties further down are
        /// deserialized views of them.
        /// </summary>
        public string DeliveryNoteAsJson { get; set; }
        public string DeliveryNoteDetailAsJson { get; set; }
        public string ConcreteDeliveryNotesAsJson { get; set; }
        public string SummaryNoteAsJson { get; set; }
        public string BulkMaterialNoteAsJson { get; set; }
        public string HourlyPaidTaskAsJson { get; set; }
        public string SiloNoteAsJson { get; set; }

        private bool _IsMarkedAsDone;

        /// <summary>
        /// Raises PropertyChanged so bound views refresh. The factories copy it from the list DTO.
        /// </summary>
        public bool IsMarkedAsDone
        {
            get => _IsMarkedAsDone;
            set
            {
                _IsMarkedAsDone = value;
                OnPropertyChanged("IsMarkedAsDone");
            }
        }

        public DateTime Updated { get; set; }
        public bool IsChangedLocally { get; set; }

        public bool IsNoticeChanged { get; set; }
        public bool IsFactorySignatureChanged { get; set; }
        public bool IsDriverSignatureChanged { get; set; }
        public bool IsRecipientSignatureChanged { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime ModifiedDateFromApp { get; set; }

        /// <summary>
        /// Read by the installed calculation to prefer the list DTO's DeliveryQuantity over the
        /// child sum.
        /// </summary>
        public bool IsActualPumpedQuantityPressed { get; set; }
        /// <summary>
        /// On child notes, this is what ConcreteDeliveryNotesCount filters on.
        /// </summary>
        public bool HasCustomerSigned { get; set; }

        private bool _HavePriceSupplements;

        public bool HavePriceSupplements
        {
            get => _HavePriceSupplements;
            set
            {
                _HavePriceSupplements = value;
                OnPropertyChanged("HavePriceSupplements");
            }
        }

        private bool _HaveInfoText;

        public bool HaveInfoText
        {
            get => _HaveInfoText;
            set
            {
                _HaveInfoText = value;
                OnPropertyChanged("HaveInfoText");
            }
        }

        public long PdfId { get; set; }


        public int DeliveryDirection { get; set; }
        /// <summary>
        /// Only code in this assembly can set this. The header flags read
        /// DeliveryNoteDetail.DeliveryType instead.
        /// </summary>
        public DeliveryType DeliveryType { get; internal set; }
        public string DayOrderNo { get; set; }

        [JsonIgnore]
        public bool ShowConcreteSpecification => true;

        /// <summary>
        /// The plant signature shows only for these four types. Pump, Skip and hourly-task notes
        /// return false.
        /// </summary>
        [JsonIgnore]
        public bool ShowPlantSignature => NoteType == DeliveryNoteType.Concrete ||
                                          NoteType == DeliveryNoteType.Gravel ||
                                          NoteType == DeliveryNoteType.Mortar ||
                                          NoteType == DeliveryNoteType.Silo;


        /// <summary>
        /// Hours between the ordered site start and end of the hourly task, rounded to two
        /// decimals; 07:00 to 15:30 gives 8.5. Unlike OrderedTimeSpan, this does not check
        /// NoteType; it only returns 0 when no task JSON is stored.
        /// </summary>
        [JsonIgnore]
        public double OrderedTimeSpanInDecimal
        {
            get
            {

                if (HourlyPaidTaskNote == null)
                {
                    return 0;
                }

                return Math.Round((HourlyPaidTaskNote.OrderConstructionSiteTimeEnd - HourlyPaidTaskNote.OrderConstructionSiteTime).TotalHours, 2);
            }
        }


        [JsonIgnore]
        public TimeSpan OrderedTimeSpan
        {
            get
            {
                 
                // Hourly tasks use the task's own ordered times. Other notes use the day order's
                // first site times from the detail.
                if (NoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
                {
                    if (HourlyPaidTaskNote == null)
                    {
                        return TimeSpan.Zero;
                    }


                    return HourlyPaidTaskNote.OrderConstructionSiteTimeEnd - HourlyPaidTaskNote.OrderConstructionSiteTime;
                }

                // The difference is nullable and is null when either time is missing, which falls
                // through to TimeSpan.Zero.
                var orderTime =
                    DeliveryNoteDetail.DayOrderOrderedFirstSiteTimeEnd -
                    DeliveryNoteDetail.DayOrderOrderedFirstSiteTime;

                if (orderTime != null)
                {
                    return orderTime.Value;
                }

                return TimeSpan.Zero;
            }
        }


        /// <summary>
        /// Defaults to Concrete when no list DTO could be read. The concrete Create overload keeps
        /// whatever type the caller's list DTO already had.
        /// </summary>
        [JsonIgnore]
        public DeliveryNoteType NoteType
        {
            get
            {
                if (DeliveryNote != null)
                {
                    return (DeliveryNote?.DeliveryNoteType).Value;
                }

                return DeliveryNoteType.Concrete;
            }
        }
        
        
        /// <summary>
        /// Returns false when the detail or its delivery type is missing, and also for pump notes,
        /// hourly tasks, and gravel with DeliveryDirection 1. In every other case it returns true
        /// only for DeliveryType.Delivery.
        /// </summary>
        [JsonIgnore]
        public bool ShowOperatorSignatureInHeader
        {
            get
            {

                if (DeliveryNoteDetail == null || !DeliveryNoteDetail.DeliveryType.HasValue || IsPumpNote ||
                    NoteType == DeliveryNoteType.HourlyPaidTaskDelivery || (NoteType == DeliveryNoteType.Gravel && DeliveryDirection == 1))
                {
                    return false;
                }

                return (DeliveryNoteDetail != null && DeliveryNoteDetail.DeliveryType.Value == DeliveryType.Delivery) && !IsPumpNote;
            }
        }
        /// <summary>
        /// An unknown delivery type shows the driver signature. A known one shows it only for
        /// DeliveryType.Delivery.
        /// </summary>
        [JsonIgnore]
        public bool ShowDriverSignatureInHeader
        {
            get
            {
                if(DeliveryNoteDetail == null || !DeliveryNoteDetail.DeliveryType.HasValue)  
                {
                    return true;
                }

                if (DeliveryNoteDetail != null && DeliveryNoteDetail.DeliveryType.HasValue)
                {
                    return (DeliveryNoteDetail.DeliveryType.Value == DeliveryType.Delivery);
                }

                return false;
            }
        }

        /// <summary>
        /// Hourly tasks combine the vehicle type number and the licence number. Other notes prefer
        /// VehicleNo and fall back to the licence number.
        /// </summary>
        [JsonIgnore]
        public string VehicleIdentificationNumber
        {
            get
            {
                if (NoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
                {
                    // String concatenation turns null parts into empty strings, so the result is
                    // at least a single space.
                    return HourlyPaidTaskNote?.VehicleTypeNo + " " + HourlyPaidTaskNote?.VehicleLicenseNumber;
                }

                if (!string.IsNullOrEmpty(DeliveryNoteDetail?.VehicleNo))
                {
                    return DeliveryNoteDetail?.VehicleNo;
                }

                return DeliveryNoteDetail?.VehicleLicenseNumber;
            }
        }

        /// <summary>
        /// Both limits come from the behavior of the given type attached to the list DTO.
        /// </summary>
        [JsonIgnore]
        public int MaxLinesForNotice => (DeliveryNote?.Behaviors).GetBehaviorByType<NoticeLineBehavior>().MaxLinesToShow;
        
        [JsonIgnore]
        public int MaxLinesForDescripion => (DeliveryNote?.Behaviors).GetBehaviorByType<MultiLineDescription>().MaxDescriptionLinesToShow;

        /// <summary>
        /// Pdf is kept neither in the table nor in JSON; it only lives on the in-memory object.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public DeliveryNotePdfDto Pdf { get; set; }

        /// <summary>
        /// These offsets are excluded from JSON but carry no SQLite Ignore, so SQLite maps them
        /// like the other public get/set properties.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset? ConstructionSiteArrivalDateTimeOffset { get; set; }
        [JsonIgnore]
        public DateTimeOffset? PumpSetupDateTimeOffsetBegin { get; set; }
        [JsonIgnore]
        public DateTimeOffset? ConstructionSiteDischargingDateTimeOffsetBegin { get; set; }
        [JsonIgnore]
        public DateTimeOffset? ConstructionSiteDischargingDateTimeOffsetEnd { get; set; }
        [JsonIgnore]
        public DateTimeOffset? PumpDismantlingDateTimeOffsetBegin { get; set; }
        [JsonIgnore]
        public DateTimeOffset? ConstructionSiteDepartureDateTimeOffset { get; set; }
        [JsonIgnore]
        public TimeSpan? ConstructionSiteIdleTime { get; set; }

        
        /// <summary>
        /// The list itself is not stored. LocalTemplateSortOrderAsJson is the persisted copy, and
        /// the two methods below keep them in step.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public List<DeliveryNoteCommentTemplateItem> LocalTemplateSortOrder
        {
            get => _localTemplateSortOrder;
            set => _localTemplateSortOrder = value;
        }

        private List<DeliveryNoteCommentTemplateItem> _localTemplateSortOrder;
        public string LocalTemplateSortOrderAsJson { get; set; }

        /// <summary>
        /// Updates the list and its JSON together. A null argument is ignored, so the previous
        /// order stays.
        /// </summary>
        public void SetLocalTemplateSortOrderAsJson(List<DeliveryNoteCommentTemplateItem> setList)
        {
            if (setList != null)
            {
                _localTemplateSortOrder = setList;
                LocalTemplateSortOrderAsJson = JsonConvert.SerializeObject(setList);
            }
        }

        /// <summary>
        /// Rebuilds the list from the stored JSON, for example after a row is loaded. Empty or
        /// missing JSON gives a new empty list rather than null.
        /// </summary>
        public void SetGetLocalTemplateSortOrderAsJson()
        {
            if (string.IsNullOrEmpty(LocalTemplateSortOrderAsJson))
            {
                _localTemplateSortOrder = new List<DeliveryNoteCommentTemplateItem>();
                return;
            }

            _localTemplateSortOrder =
                JsonConvert.DeserializeObject<List<DeliveryNoteCommentTemplateItem>>(LocalTemplateSortOrderAsJson);


        }
        
        private bool _HavePictures;

        public bool HavePictures
        {
            get => _HavePictures;
            set
            {
                _HavePictures = value;
                OnPropertyChanged("HavePictures");
            }
        }
        
        
        /// <summary>
        /// Attachments are held in memory only.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public ObservableCollection<LocalNoteAttachment> LocalNoteAttachments { get; set; }

        [JsonIgnore]
        [Ignore]
        public DateTime ProductionDateTime => DeliveryNoteDetail?.ProductionDateTime ?? DateTime.MinValue;

        [JsonIgnore]
        [Ignore]
        public string VehicleLicenseNumber => DeliveryNoteDetail?.VehicleLicenseNumber ?? "";

        [JsonIgnore]
        [Ignore]
        public string CustomerNumber => DeliveryNoteDetail?.CustomerNo ?? "";

        [JsonIgnore]
        [Ignore]
        public string ConstructionSiteNumber => DeliveryNoteDetail?.ConstructionSiteNo ?? "";

        /// <summary>
        /// The number of the first article of type ConcreteSpecification. The null-conditional
        /// makes the whole chain null when there is no detail.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public string Material => DeliveryNoteDetail?.Articles
            .Where(x => x.ArticleType == ArticleType.ConcreteSpecification).Select(x => x.No)
            .FirstOrDefault();

        [JsonIgnore]
        [Ignore]
        public bool IsSelfCollectorNote
        {
            get
            {
                // A missing detail compares as not equal, so the result is false.
                return DeliveryNoteDetail?.DeliveryType == DeliveryType.Collection;
            }
        }

        /// <summary>
        /// Not gated on IsPumpNote. It returns 0 without a summary, the delivered total when that
        /// is positive, and otherwise the ordered total.
        /// </summary>
        [Ignore]
        public double? TotalDeliveryQuantityCalculated
        {
            get
            {
                if (SummaryDeliveryNote is null)
                {
                    return 0;
                }

                if (SummaryDeliveryNote != null && SummaryDeliveryNote?.TotalDeliveredQuantity > 0)
                {
                    return SummaryDeliveryNote.TotalDeliveredQuantity;
                }

                return SummaryDeliveryNote?.TotalDeliveryQuantity;
            }
        }

        /// <summary>
        /// This property and the five below it delegate to the cached getters further down. The
        /// returned objects are shared, so edits to them stay in memory but are not written back to
        /// the JSON columns.
        /// </summary>
        [Ignore]
        public HourlyPaidTaskDto HourlyPaidTaskNote
        {
            get
            {
                return GetHourlyPaidTask();
            }
        }

        [Ignore]
        public BulkMaterialNoteDto BulkMaterialNote
        {
            get
            {
                return GetDeserializedBulkMaterialNote();
            }
        }

        [Ignore]
        public PumpDeliveryNoteDto SummaryDeliveryNote
        {
            get
            {
                return GetDeserializedSummaryDeliveryNote();
            }
        }

        [Ignore]
        public List<LocalNote> ConcreteDeliveryNotes
        {
            get
            {
                return GetDeserializedConcreteDeliveryNotes();
            }
        }

        [Ignore]
        public DeliveryNoteListDto DeliveryNote
        {
            get
            {
                return GetDeserializedDeliveryNote();
            }
        }

        [Ignore]
        public DeliveryNoteDetailDto DeliveryNoteDetail
        {
            get { return GetDeserializedDeliveryNoteDetail(); }
        }

        [Ignore]
        public SiloNoteDto SiloNote
        {
            get
            {
                return GetDeserializedSiloNote();
            }
        }

        /// <summary>
        /// Counts child notes the customer has not signed.
        /// </summary>
        [Ignore]
        public int ConcreteDeliveryNotesCount
        {
            get
            {
                var deliveryNotes = ConcreteDeliveryNotes;

                if (deliveryNotes == null)
                {
                    return 0;
                }

                return ConcreteDeliveryNotes.Count(x => x.HasCustomerSigned == false);
            }
        }

        /// <summary>
        /// Takes the unit of the first child note in production order. Without children, it falls
        /// back to this note's own unit.
        /// </summary>
        [Ignore]
        public QuantityUnit? ConcreteDeliveryNotesUnit
        {
            get
            {
                if (!ConcreteDeliveryNotes.Any())
                {
                    return DeliveryNoteDetail.QuantityUnit;
                }

                return ConcreteDeliveryNotes.FirstOrDefault().DeliveryNoteDetail.QuantityUnit;
            }
        }

        /// <summary>
        /// Sums all child quantities regardless of timestamps. Enumerable.Sum over double? skips
        /// null entries.
        /// </summary>
        [Ignore]
        public double? ConcreteDeliveryNotesQuantity
        {
            get
            {
                if (!ConcreteDeliveryNotes.Any())
                {
                    return 0;
                }

                return ConcreteDeliveryNotes.Sum(x => x.DeliveryNoteDetail.DeliveryQuantity);
            }
        }

        /// <summary>
        /// Caches that are filled on first successful read. Only the child-note and detail caches
        /// have reset methods.
        /// </summary>
        private BulkMaterialNoteDto _BulkMaterialNote;
        private HourlyPaidTaskDto _HourlyPaidTaskAsJson;
        private PumpDeliveryNoteDto _SummaryDeliveryNote;
        private List<LocalNote> _ConcreteDeliveryNotes;
        private DeliveryNoteListDto _DeliveryNote;
        private DeliveryNoteDetailDto _DeliveryNoteDetail;
        private SiloNoteDto _SiloNote;

        private HourlyPaidTaskDto GetHourlyPaidTask()
        {
            // A null column is normalised to an empty string. This is a write to the persisted
            // property, made during a read.
            if (HourlyPaidTaskAsJson == null)
            {
                HourlyPaidTaskAsJson = string.Empty;
            }

            if (string.IsNullOrEmpty(HourlyPaidTaskAsJson))
            {
                return null;
            }

            // After the first read, later changes to HourlyPaidTaskAsJson are not picked up,
            // because this cache has no reset.
            if (_HourlyPaidTaskAsJson == null)
            {
                _HourlyPaidTaskAsJson =
                    JsonConvert.DeserializeObject<HourlyPaidTaskDto>(HourlyPaidTaskAsJson);
            }

            return _HourlyPaidTaskAsJson;
        }

        

        private BulkMaterialNoteDto GetDeserializedBulkMaterialNote()
        {
            if (BulkMaterialNoteAsJson == null)
            {
                BulkMaterialNoteAsJson = string.Empty;
            }

            if (string.IsNullOrEmpty(BulkMaterialNoteAsJson))
            {
                return null;
            }

            if (_BulkMaterialNote == null)
            {
                _BulkMaterialNote =  
                    JsonConvert.DeserializeObject<BulkMaterialNoteDto>(BulkMaterialNoteAsJson);
            }

            return _BulkMaterialNote;
        }


        private PumpDeliveryNoteDto GetDeserializedSummaryDeliveryNote()
        {
            if (SummaryNoteAsJson == null)
            {
                SummaryNoteAsJson = string.Empty;
            }

            if (string.IsNullOrEmpty(SummaryNoteAsJson))
            {
                return null;
            }

            if (_SummaryDeliveryNote == null)
            {
                _SummaryDeliveryNote = JsonConvert.DeserializeObject<PumpDeliveryNoteDto>(SummaryNoteAsJson);

            }


            return _SummaryDeliveryNote;
        }

        /// <summary>
        /// Empty JSON becomes "{}", so an empty DTO is returned instead of null. A deserialization
        /// error is logged and null is returned; the cache stays empty, so the next call tries
        /// again.
        /// </summary>
        private DeliveryNoteListDto GetDeserializedDeliveryNote()
        {
            try
            {
                if (_DeliveryNote == null)
                {
                    if (string.IsNullOrEmpty(DeliveryNoteAsJson))
                    {
                        DeliveryNoteAsJson = "{}";
                    }

                    _DeliveryNote = JsonConvert.DeserializeObject<DeliveryNoteListDto>(DeliveryNoteAsJson);
                }
            }
            catch (Exception e)
            {
                e.LogError(nameof(GetDeserializedDeliveryNote));
            }

            return _DeliveryNote;
        }

        private SiloNoteDto GetDeserializedSiloNote()
        {
            if (SiloNoteAsJson == null)
            {
                SiloNoteAsJson = string.Empty;
            }

            if (string.IsNullOrEmpty(SiloNoteAsJson))
            {
                return null;
            }

            if (_SiloNote == null)
            {
                _SiloNote = JsonConvert.DeserializeObject<SiloNoteDto>(SiloNoteAsJson);
            }

            return _SiloNote;
        }

        /// <summary>
        /// Like the list DTO, empty JSON becomes "{}" and yields an empty detail object. Errors are
        /// not caught here.
        /// </summary>
        private DeliveryNoteDetailDto GetDeserializedDeliveryNoteDetail()
        {
            if (_DeliveryNoteDetail == null)
            {
                if (string.IsNullOrEmpty(DeliveryNoteDetailAsJson))
                {
                    DeliveryNoteDetailAsJson = "{}";
                }

                _DeliveryNoteDetail =
                    JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(DeliveryNoteDetailAsJson);
            }

            return _DeliveryNoteDetail;
        }

        /// <summary>
        /// A null column returns a fresh empty list on every call, and nothing is cached.
        /// </summary>
        private List<LocalNote> GetDeserializedConcreteDeliveryNotes()
        {
            if (ConcreteDeliveryNotesAsJson == null)
            {
                return new List<LocalNote>();
            }

            if (_ConcreteDeliveryNotes == null)
            {
                _ConcreteDeliveryNotes =
                    JsonConvert.DeserializeObject<List<LocalNote>>(ConcreteDeliveryNotesAsJson);
            }

            // Each call builds a new list. Notes are sorted by production time, and only the
            // earliest one per detail number is kept. For example, A@08:00, A@09:00 and B@08:30
            // give [A@08:00, B@08:30].
            return _ConcreteDeliveryNotes?.OrderBy(x => x.DeliveryNoteDetail.ProductionDateTime).GroupBy(x => x.DeliveryNoteDetail.No)
                    .Select(x => x.FirstOrDefault()).ToList();
        }

        /// <summary>
        /// Call this after replacing ConcreteDeliveryNotesAsJson; otherwise the old cached children
        /// keep being returned.
        /// </summary>
        public void ReInitializeDependentConcreteNotes()
        {
            _ConcreteDeliveryNotes = null;
        }
        /// <summary>
        /// Call this after replacing DeliveryNoteDetailAsJson, so the next DeliveryNoteDetail read
        /// deserializes the new JSON.
        /// </summary>
        public void ReInitializeDetailNote()
        {
            _DeliveryNoteDetail = null;
        }
    }
}
