/*
 * The prize part of a bonus race card; the card itself sets the prize car's preview.
 */
using System;

[Serializable]
public class BonusPrizeInformation
{
}
