/*
 * Contract for cards that report their type, value names by Id, and graph samples per card key.
 */
using System;
using System.Collections.Generic;

namespace ObviVik
{
    public interface ICardDataCollecting
    {
        ECardTypes GetCardType();
        String GetValueNameBaseById(Int32 Id);
        String GetValueNameExtById(Int32 Id);
        List<KeyValuePair<CCardKey, List<SGraphValueSample>>> GetAllCardsDataSample();
    }
}
