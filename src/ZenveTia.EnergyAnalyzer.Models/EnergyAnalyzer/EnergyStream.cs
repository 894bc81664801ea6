/*
 * Records which temperature spans of a hot or cold process stream are already served by heat
 * exchangers, and works out the spans still open, including for parallel branches split off the
 * stream. Completed spans come from exchanger results or from explicit add and remove calls. Each
 * change re-sorts them in stream direction (hot by falling start temperature, cold by rising),
 * merges overlaps and assigns graph Rate positions. Main streams space open spans evenly along
 * 0..1, while sub-streams place spans in proportion to temperature between In and Out.
 * DividedStream ties a new set of branch sub-streams to the next open span of its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnergyNet.ViewModel;

namespace EnergyNet
{
    [Serializable]
    public class EnergyStream : StreamBase
    {
        /// <summary>
        /// Exchangers attached to this stream; ReflashCompletedRangeByConnectors rebuilds the
        /// completed spans from their design results.
        /// </summary>
        public List<HeatExchangerNet> EnergyStreamConnectors { get; set; } = new List<HeatExchangerNet>();
        /// <summary>
        /// Parent stream, set on sub-streams created by DividedStream.AddSubStream.
        /// </summary>
        public EnergyStream Father { get; set; }
        /// <summary>
        /// Share of the flow carried by this stream: 1 for a whole stream, or a branch's
        /// Flow_Ratios for sub-streams.
        /// </summary>
        public double SplitRate { get; set; } = 1;

        /// <summary>
        /// True only when this stream has no open spans and no sub-stream in any divide has one. A
        /// main stream with no completed spans still reports one open span from In to Out, so it is
        /// false.
        /// </summary>
        public bool IsCompletedHeatExchange
        {
            get
            {
                if (GetUnCompeletedDashList.Count > 0)
                    return false;
                if (Divides.Where(g => g.SubStreams.Where(s => s.GetUnCompeletedDashList.Count > 0).Count() > 0).Count() > 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Switches the span bookkeeping. Sub-streams store Rate as the temperature fraction (T −
        /// In)/(Out − In) and find gaps by Rate, while main streams use the evenly spaced positions
        /// from RecalculateRateInEqualRatio.
        /// </summary>
        public bool isSubStream { get; set; } = false;
        public List<DividedStream> Divides { get; set; } = new List<DividedStream>();

        /// <summary>
        /// Open spans in stream order. For a sub-stream, gaps are read from the stored Rate values:
        /// between consecutive completed spans, from Rate 0 up to the first span, and from the last
        /// span to Rate 1. With nothing completed, the whole In→Out span is returned at Rate 0..1.
        /// </summary>
        public List<StreamRange> GetUnCompeletedDashList
        {
            get
            {
                //返回没有完全比较的流范围
                if (this.isSubStream == true)
                {
                    List<StreamRange> unCompletedRanges = new List<StreamRange>();
                    if (this.CompletedExchangeTempRange.Count == 0)
                    {
                        unCompletedRanges.Add(new StreamRange()
                        {
                            StartTempRate = new StreamRange.TempWithGraphRate() { Temp = In, Rate = 0 },
                            EndTempRate = new StreamRange.TempWithGraphRate() { Temp = Out, Rate = 1 }
                        });
                    }
                    else
                    {
                        // Each inner gap runs from one completed span's end to the next one's
                        // start, copying their temperatures and rates.
                        for (int i = 0; i < this.CompletedExchangeTempRange.Count - 1; i++)
                        {
                            unCompletedRanges.Add(new StreamRange()
                            {
                                StartTempRate = new StreamRange.TempWithGraphRate()
                                {
                                    Temp = this.CompletedExchangeTempRange[i].EndTempRate.Temp,
                                    Rate = this.CompletedExchangeTempRange[i].EndTempRate.Rate
                                },
                                EndTempRate = new StreamRange.TempWithGraphRate()
                                {
                                    Temp = this.CompletedExchangeTempRange[i + 1].StartTempRate.Temp,
                                    Rate = this.CompletedExchangeTempRange[i + 1].StartTempRate.Rate
                                }
                            });
                        }
                        // Rate 0 marks In, so a first completed span starting elsewhere leaves an
                        // open head.
                        if (this.CompletedExchangeTempRange.First().StartTempRate.Rate != 0)
                        {
                            unCompletedRanges.Add(new StreamRange()
                            {
                                StartTempRate = new StreamRange.TempWithGraphRate() { Temp = In, Rate = 0 },
                                EndTempRate = new StreamRange.TempWithGraphRate()
                                {
                                    Temp = this.CompletedExchangeTempRange.First().StartTempRate.Temp,
                                    Rate = this.CompletedExchangeTempRange.First().StartTempRate.Rate
                                }
                            });
                        }

                        // Rate 1 marks Out, so a last span ending short of it leaves an open tail.
                        if (this.CompletedExchangeTempRange.Last().EndTempRate.Rate != 1)
                        {
                            unCompletedRanges.Add(new StreamRange()
                            {
                                StartTempRate = new StreamRange.TempWithGraphRate()
                                {
                                    Temp = this.CompletedExchangeTempRange.Last().EndTempRate.Temp,
                                    Rate = this.CompletedExchangeTempRange.Last().EndTempRate.Rate

                                },
                                EndTempRate = new StreamRange.TempWithGraphRate() { Temp = Out, Rate = 1 }
                            });
                        }

                    }
                    // The head and tail were appended after the inner gaps, so the list is
                    // re-sorted: hot by falling start temperature, cold by rising.
                    if (this.StreamType.Equals(EnumStreamType.Hot))
                    {
                        unCompletedRanges.Sort((a, b) => { return ((double)b.StartTempRate.Temp).CompareTo((double)(a.StartTempRate.Temp)); });
                    }
                    else
                    {
                        unCompletedRanges.Sort((a, b) => { return ((double)(a.StartTempRate.Temp)).CompareTo((double)(b.StartTempRate.Temp)); });
                    }
                    return unCompletedRanges;
                }
                else
                {

                    // Main streams take the second list returned, which holds the open spans with
                    // evenly spaced rates.
                    return RecalculateRateInEqualRatio(CompletedExchangeTempRange)[1];

                }
            }
        }

        /// <summary>
        /// Utility streams are skipped by ReflashCompletedRangeByConnectors, so they keep whatever
        /// completed spans they already hold.
        /// </summary>
        public bool isUtiStream { get; set; } = false;

        /// <summary>
        /// Rebuilds completed spans from scratch. It clears them, then adds each connector's range
        /// on whichever side this stream sits: hot temperatures when it is the exchanger's
        /// HotStream, cold ones otherwise.
        /// </summary>
        public void ReflashCompletedRangeByConnectors()
        {
            if (isUtiStream)
            {

            }
            else
            {
                this.CompletedExchangeTempRange.Clear();
                foreach (HeatExchangerNet connector in EnergyStreamConnectors)
                {
                    //如果换热器没有自动设计结果，则不计算
                    if (connector.WorkSheet.HeatExchangerResult == null)
                        continue;
                    if (connector.HotStream == this)
                    {
                        this.AddCompletedRange(connector.WorkSheet.HeatExchangerResult.HotTin, connector.WorkSheet.HeatExchangerResult.HotTout);
                    }
                    else
                    {
                        this.AddCompletedRange(connector.WorkSheet.HeatExchangerResult.ColdTin, connector.WorkSheet.HeatExchangerResult.ColdTout);
                    }
                }
            }
        }

        /// <summary>
        /// Marks TempIn→TempOut as served. Example: a hot stream with In 150 and Out 50 gets an
        /// exchanger span of 160→80. The start is clamped to 150 and the end stays 80, so on a
        /// sub-stream the span gets Rate 0 to (80−150)/(50−150) = 0.7.
        /// </summary>
        public void AddCompletedRange(double TempIn, double TempOut)
        {
            // A stream without an outlet temperature adopts the first exchanger outlet it
            // receives.
            if (this.Out == null)
                this.Out = TempOut;
            // Values within 0.0001 of In or Out snap to them exactly, so later exact comparisons
            // against In and Out do not leave hairline open gaps.
            if (Math.Abs((double)this.Out - TempOut) < 0.0001)
                TempOut = (double)Out;
            if (Math.Abs(this.In - TempIn) < 0.0001)
                TempIn = this.In;

            double streamMin, streamMax;

            // Clamps the span inside the stream. A hot stream runs downward from In, so the start
            // may not exceed In and the end may not fall below Out; for a cold stream the bounds
            // reverse. For both types streamMin holds the start and streamMax the end.
            if (EnumStreamType.Hot.Equals(StreamType))
            {
                streamMin = Math.Min(this.In, TempIn);
                streamMax = Math.Max((double)Out, TempOut);
            }
            else
            {
                streamMin = Math.Max(this.In, TempIn);
                streamMax = Math.Min((double)Out, TempOut);
            }

            // Out − In is negative for hot streams, so the division still yields rates rising from
            // 0 at In to 1 at Out.
            double? totalInOutRange = this.Out - this.In;
            if (this.isSubStream)
            {
                CompletedExchangeTempRange.Add(new StreamRange()
                {
                    StartTempRate = new StreamRange.TempWithGraphRate()
                    {
                        Temp = streamMin,

                        Rate = (streamMin - this.In) / totalInOutRange
                    },
                    EndTempRate = new StreamRange.TempWithGraphRate()
                    {
                        Temp = streamMax,
                        Rate = (streamMax - this.In) / totalInOutRange
                    }
                });
                if (StreamType.Equals(EnumStreamType.Hot))
                {
                    this.CompletedExchangeTempRange.Sort((a, b) => { return ((double)b.StartTempRate.Temp).CompareTo((double)(a.StartTempRate.Temp)); });
                }
                else
                {
                    this.CompletedExchangeTempRange.Sort((a, b) => { return ((double)(a.StartTempRate.Temp)).CompareTo((double)(b.StartTempRate.Temp)); });
                }
                // Merging may widen span objects in place, so every span's Rate is recomputed from
                // its temperatures afterwards.
                this.CompletedExchangeTempRange = this.mergeSortedSameRangeStream(this.CompletedExchangeTempRange);
                foreach (var completedRange in this.CompletedExchangeTempRange)
                {
                    completedRange.StartTempRate.Rate = (((completedRange.StartTempRate.Temp) - this.In) / (totalInOutRange));
                    completedRange.EndTempRate.Rate = (((completedRange.EndTempRate.Temp) - this.In) / (totalInOutRange));
                }
            }
            else
            {
                // Main-stream spans are stored without Rate. RecalculateRateInEqualRatio's first
                // list is the sorted, merged completed spans, and it assigns rates only to the
                // open spans in its second list.
                CompletedExchangeTempRange.Add(new StreamRange()
                {
                    StartTempRate = new StreamRange.TempWithGraphRate()
                    {
                        Temp = streamMin,

                    },
                    EndTempRate = new StreamRange.TempWithGraphRate()
                    {
                        Temp = streamMax,

                    }
                });
                this.CompletedExchangeTempRange = this.RecalculateRateInEqualRatio(this.CompletedExchangeTempRange)[0];
            }
        }

        /// <summary>
        /// Removes TempIn→TempOut from the completed spans, making it open again. Only a completed
        /// span that fully contains the removed range is split, into the piece before TempIn and
        /// the piece after TempOut, each kept only if longer than 0.0001. Spans that merely overlap
        /// it, or lie outside it, stay as they are. Example: cold span 20→100 minus 40→60 leaves
        /// 20→40 and 60→100.
        /// </summary>
        public void AddUnCompletedRange(double TempIn, double TempOut)
        {
            // Snaps to In and Out as AddCompletedRange does, but casts Out directly, so Out must
            // already be set.
            if (Math.Abs((double)this.Out - TempOut) < 0.0001)
                TempOut = (double)Out;
            if (Math.Abs(this.In - TempIn) < 0.0001)
                TempIn = this.In;

            double streamMin, streamMax;

            if (EnumStreamType.Hot.Equals(StreamType))
            {
                streamMin = Math.Min(this.In, TempIn);
                streamMax = Math.Max((double)Out, TempOut);
            }
            else
            {
                streamMin = Math.Max(this.In, TempIn);
                streamMax = Math.Min((double)Out, TempOut);
            }

            double? totalInOutRange = this.Out - this.In;
            List<StreamRange> newCompletedRange = new List<StreamRange>();
            foreach (StreamRange completedRange in this.CompletedExchangeTempRange)
            {
                if (EnumStreamType.Hot.Equals(this.StreamType))
                {
                    // Hot spans run downward, so containment means starting at or above TempIn and
                    // ending at or below TempOut.
                    if (completedRange.StartTempRate.Temp >= TempIn && completedRange.EndTempRate.Temp <= TempOut)
                    {
                        //被排除范围包含
                        if (Math.Abs(TempIn - (double)completedRange.StartTempRate.Temp) > 0.0001)
                        {
                            // Each kept piece reuses the original start or end point object and
                            // gets a fresh boundary point whose Rate is set later.
                            newCompletedRange.Add(new StreamRange() { StartTempRate = completedRange.StartTempRate, EndTempRate = new StreamRange.TempWithGraphRate() { Temp = TempIn } });
                        }
                        if (Math.Abs(TempOut - (double)completedRange.EndTempRate.Temp) > 0.0001)
                        {
                            newCompletedRange.Add(new StreamRange() { StartTempRate = new StreamRange.TempWithGraphRate() { Temp = TempOut }, EndTempRate = completedRange.EndTempRate });
                        }
                    }
                    else
                    {
                        newCompletedRange.Add(completedRange);
                    }
                }
                else
                {
                    // Cold spans run upward, so containment uses the opposite comparisons.
                    if (completedRange.StartTempRate.Temp <= TempIn && completedRange.EndTempRate.Temp >= TempOut)
                    {
                        //被排除范围包含
                        if (Math.Abs(TempIn - (double)completedRange.StartTempRate.Temp) > 0.0001)
                        {
                            newCompletedRange.Add(new StreamRange() { StartTempRate = completedRange.StartTempRate, EndTempRate = new StreamRange.TempWithGraphRate() { Temp = TempIn } });
                        }
                        if (Math.Abs(TempOut - (double)completedRange.EndTempRate.Temp) > 0.0001)
                        {
                            newCompletedRange.Add(new StreamRange() { StartTempRate = new StreamRange.TempWithGraphRate() { Temp = TempOut }, EndTempRate = completedRange.EndTempRate });
                        }
                    }
                    else
                    {
                        newCompletedRange.Add(completedRange);
                    }
                }
            }

            // The resulting spans are re-sorted, then merged and re-rated the same way
            // AddCompletedRange does for each stream kind.
            this.CompletedExchangeTempRange = newCompletedRange;
            if (StreamType.Equals(EnumStreamType.Hot))
            {
                this.CompletedExchangeTempRange.Sort((a, b) => { return ((double)b.StartTempRate.Temp).CompareTo((double)(a.StartTempRate.Temp)); });
            }
            else
            {
                this.CompletedExchangeTempRange.Sort((a, b) => { return ((double)(a.StartTempRate.Temp)).CompareTo((double)(b.StartTempRate.Temp)); });
            }
            if (isSubStream)
            {
                this.CompletedExchangeTempRange = this.mergeSortedSameRangeStream(this.CompletedExchangeTempRange);
                foreach (var completedRange in this.CompletedExchangeTempRange)
                {
                    completedRange.StartTempRate.Rate = (((completedRange.StartTempRate.Temp) - this.In) / (totalInOutRange));
                    completedRange.EndTempRate.Rate = (((completedRange.EndTempRate.Temp) - this.In) / (totalInOutRange));
                }
            }
            else
            {
                CompletedExchangeTempRange = this.RecalculateRateInEqualRatio(this.CompletedExchangeTempRange)[0];
            }
        }

        /// <summary>
        /// Returns two lists: first the completed spans, sorted in stream direction and merged,
        /// then the open gaps between them. Only the gaps receive Rate values here. The input list
        /// is sorted in place, and its span objects may be widened by merging.
        /// </summary>
        public List<List<StreamRange>> RecalculateRateInEqualRatio(List<StreamRange> completedExchangeTempRange)
        {
            //该方法根据已经完成的换热状态列表，生成未完成的列表

            List<StreamRange> results = new List<StreamRange>();

            // With no completed spans, the whole stream from In to Out is a single open span.
            if (completedExchangeTempRange.Count < 1)
            {
                StreamRange.TempWithGraphRate startTempRate = new StreamRange.TempWithGraphRate() { Temp = In };

                StreamRange.TempWithGraphRate endTempRate = new StreamRange.TempWithGraphRate() { Temp = Out };
                var unCompletedListRange = new StreamRange() { StartTempRate = startTempRate, EndTempRate = endTempRate };
                results.Add(unCompletedListRange);
            }
            else
            {
                if (StreamType.Equals(EnumStreamType.Hot))
                {
                    completedExchangeTempRange.Sort((a, b) => { return ((double)(b.StartTempRate.Temp)).CompareTo((double)(a.StartTempRate.Temp)); });
                }
                else
                {
                    completedExchangeTempRange.Sort((a, b) => { return ((double)(a.StartTempRate.Temp)).CompareTo((double)(b.StartTempRate.Temp)); });
                }
                completedExchangeTempRange = this.mergeSortedSameRangeStream(completedExchangeTempRange);
                // Sorted again after merging so the gap loop walks the merged spans in order.
                if (StreamType.Equals(EnumStreamType.Hot))
                {
                    completedExchangeTempRange.Sort((a, b) => { return ((double)(b.StartTempRate.Temp)).CompareTo((double)(a.StartTempRate.Temp)); });
                }
                else
                {
                    completedExchangeTempRange.Sort((a, b) => { return ((double)(a.StartTempRate.Temp)).CompareTo((double)(b.StartTempRate.Temp)); });
                }

                //开始循环比对
                for (int i = 0; i < completedExchangeTempRange.Count - 1; i++)
                {
                    results.Add(new StreamRange() { StartTempRate = new StreamRange.TempWithGraphRate() { Temp = completedExchangeTempRange[i].EndTempRate.Temp }, EndTempRate = new StreamRange.TempWithGraphRate() { Temp = completedExchangeTempRange[i + 1].StartTempRate.Temp } });
                }
                //首尾查漏
                if (completedExchangeTempRange.First().StartTempRate.Temp != this.In)
                {
                    results.Add(new StreamRange() { StartTempRate = new StreamRange.TempWithGraphRate() { Temp = this.In }, EndTempRate = new StreamRange.TempWithGraphRate() { Temp = completedExchangeTempRange.First().StartTempRate.Temp } });
                }

                if (completedExchangeTempRange.Last().EndTempRate.Temp != this.Out)
                {
                    results.Add(new StreamRange() { StartTempRate = new StreamRange.TempWithGraphRate() { Temp = completedExchangeTempRange.Last().EndTempRate.Temp }, EndTempRate = new StreamRange.TempWithGraphRate() { Temp = this.Out } });
                }

                //对完成的片段进行新一次的排序
                if (StreamType.Equals(EnumStreamType.Hot))
                {
                    results.Sort((a, b) => { return ((double)b.StartTempRate.Temp).CompareTo((double)(a.StartTempRate.Temp)); });
                }
                else
                {
                    results.Sort((a, b) => { return ((double)(a.StartTempRate.Temp)).CompareTo((double)(b.StartTempRate.Temp)); });
                }
            }
            // Places open spans on the even slots among 2n−1 equal steps, leaving the odd slots
            // for the completed spans between them. Example with n = 2: the step is 1/3, so the
            // first open span covers 0→1/3 and the second 2/3→1. With n = 0 the loop does nothing.
            int checkCount = results.Count * 2 - 1;
            float rate = 1f / checkCount;
            for (int i = 0; i < results.Count; i++)
            {
                results[i].StartTempRate.Rate = (i * 2 * rate);
                results[i].EndTempRate.Rate = ((i * 2 + 1) * rate);
            }
            return new List<List<StreamRange>>() { completedExchangeTempRange, results };
        }

        /// <summary>
        ///     按照已经有序排序的range片段集合，合并重合的区间片段
        ///
        /// </summary>
        /// <param name="source">已经排序的换热片段集合</param>
        /// <returns>合并过的新集合</returns>
        private List<StreamRange> mergeSortedSameRangeStream(List<StreamRange> source)
        {
            // Fewer than two spans come back as the same list. Otherwise a new list is built
            // holding one span object per overlapping group, taken from the source and widened in
            // place.
            if (source.Count < 2)
            {
                return source;
            }
            else
            {
                List<StreamRange> results = new List<StreamRange>();
                foreach (StreamRange current in source)
                {
                    mergeWithResult(results, current);
                }

                return results;
            }
        }

        /// <summary>
        ///     合并换热片段，要求已经存在的换热片段有序且已经排重
        /// </summary>
        /// <param name="results">已经排重了的换热片段</param>
        /// <param name="current">需要处理的换热片段</param>
        private void mergeWithResult(List<StreamRange> results, StreamRange current)
        {
            // Current is folded into the first result it overlaps, which grows to cover both. Only
            // that one entry is updated, and current itself is then not added.
            bool hadmerged = false;
            foreach (StreamRange template in results)
            {
                if (canMerge(current, template))
                {
                    merge(current, template);
                    hadmerged = true;
                    break;
                }
            }

            if (!hadmerged)
            {
                results.Add(current);
            }
        }

        /// <summary>
        /// Widens template to the union of both spans: for hot streams the higher start and lower
        /// end, for cold the lower start and higher end. Example: cold 20→50 and 40→70 become
        /// 20→70.
        /// </summary>
        private void merge(StreamRange current, StreamRange template)
        {
            if (StreamType.Equals(EnumStreamType.Hot))
            {
                template.StartTempRate.Temp = Math.Max((double)current.StartTempRate.Temp, (double)template.StartTempRate.Temp);
                template.EndTempRate.Temp = Math.Min((double)current.EndTempRate.Temp, (double)template.EndTempRate.Temp);
            }
            else
            {
                template.StartTempRate.Temp = Math.Min((double)current.StartTempRate.Temp, (double)template.StartTempRate.Temp);
                template.EndTempRate.Temp = Math.Max((double)current.EndTempRate.Temp, (double)template.EndTempRate.Temp);
            }
        }

        /// <summary>
        /// Name prefix for the next divide's branches; for example, a stream named H1 with one
        /// divide yields "H1branch2_".
        /// </summary>
        public string GetNewDivideNamingPrefix()
        {
            return this.Name + "branch" + (this.Divides.Count + 1) + "_";
        }

        /// <summary>
        ///     判断两个改片段是否可以合并
        ///     两个可合并的前提条件是  换热片段1的起始温度不能大于换热片段2的结束温度    同时  换热片段2的起始温度不能大于换热片段1的结束温度
        /// </summary>
        /// <param name="current">当前遍历到的片段温度范围</param>
        /// <param name="template">对照的概要流需要针对模板进行数据更新</param>
        /// <returns>是 否可合并</returns>
        private bool canMerge(StreamRange current, StreamRange template)
        {
            // Spans that only touch count as overlapping, since both comparisons allow equality.
            // Hot example: 150→100 and 100→60 merge because 100 is not below 100 and 60 is not
            // above 150.
            if (StreamType.Equals(EnumStreamType.Hot))
            {
                if (current.StartTempRate.Temp < template.EndTempRate.Temp)
                {
                    return false;
                }
                return current.EndTempRate.Temp <= template.StartTempRate.Temp;
            }
            else
            {
                if (current.StartTempRate.Temp > template.EndTempRate.Temp)
                {
                    return false;
                }
                return current.EndTempRate.Temp >= template.StartTempRate.Temp;
            }
        }

        //添加一个分支
        public bool AddDivideForUnCompeletd(List<BranchViewModel> streamRates)
        {
            //如果是子流则直接退出
            if (this.isSubStream)
                return true;

            // Open spans are ordered in stream direction, and divides are paired with them by
            // position, so divide k covers open span k.
            List<StreamRange> unCompleteds = GetUnCompeletedDashList;

            // 如果划分的子流数量不少于未完成区域数量，表示不需要添加分支
            if (this.Divides.Count >= unCompleteds.Count)
            {
                return false;
            }

            //找到第一个还没有分支的未完成区域
            var firstUnCompleted = unCompleteds[this.Divides.Count];
            double? tempIn = firstUnCompleted.StartTempRate.Temp;
            double? tempMax = firstUnCompleted.EndTempRate.Temp;
            // 添加数据
            this.Divides.Add(new EnergyStream.DividedStream(this, (double)tempIn, tempMax, streamRates));

            return true;
        }

        /// <summary>
        /// A split of the parent over one temperature span into parallel sub-streams, each of which
        /// takes that span as its own In and Out.
        /// </summary>
        [Serializable]
        public class DividedStream
        {
            /// <summary>
            /// Leaves _father unset, and AddSubStream reads _father.StreamType, so branches can
            /// only be added once _father has a value.
            /// </summary>
            public DividedStream()
            { }

            /// <summary>
            /// TempOut and MaxTemp both receive the span's end; a null streamRates yields a divide
            /// with no sub-streams.
            /// </summary>
            public DividedStream(EnergyStream father, double tempIn, double? maxTemp, List<BranchViewModel> streamRates)
            {
                this._father = father;
                this.TempIn = tempIn;
                this.TempOut = maxTemp;
                this.MaxTemp = maxTemp;
                if (streamRates == null)
                    return;
                for (int i = 0; i < streamRates.Count; i++)
                {
                    this.AddSubStream(streamRates[i]);
                }
            }

            /// <summary>
            /// JsonProperty makes Newtonsoft.Json serialize this private back-reference to the
            /// parent.
            /// </summary>
            [Newtonsoft.Json.JsonProperty]
            private EnergyStream _father;

            /// <summary>
            /// Creates a branch sub-stream over the divide's span, with the branch's flow ratio as
            /// SplitRate and the parent's stream type.
            /// </summary>
            public void AddSubStream(BranchViewModel branchVM)
            {
                EnergyStream newStream = new EnergyStream()
                {
                    SplitRate = branchVM.Flow_Ratios,
                    isSubStream = true,
                    In = this.TempIn,
                    Out = this.TempOut,
                    Name = branchVM.Name,
                    StreamType = this._father.StreamType,
                    Father = this._father
                };

                SubStreams.Add(newStream);
            }

            public double TempIn { get; set; }
            public double? TempOut { get; set; }
            public double? MaxTemp { get; set; }
            public List<EnergyStream> SubStreams { get; set; } = new List<EnergyStream>();

            /// <summary>
            /// Replaces all sub-streams, discarding any completed spans they had recorded.
            /// </summary>
            public void ReSetBranches(List<BranchViewModel> streamRates)
            {
                this.SubStreams.Clear();
                foreach (BranchViewModel branchData in streamRates)
                {
                    this.AddSubStream(branchData);
                }
            }
        }
    }
}
